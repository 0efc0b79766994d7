/*
 * Mode of a sent message; Chat is its only value.
 */
namespace AlveNix.Cag.Core.Agent
{
	public enum MessageMode
	{
		Chat
	}
}
