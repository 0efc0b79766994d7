/*
 * Chat message data: the sender's user name and the text.
 */
namespace AlveNix.Cag.Core.Agent
{
	public class ChatMessage
	{
		public string UserName { get; set; }

		public string Text { get; set; }
	}
}
