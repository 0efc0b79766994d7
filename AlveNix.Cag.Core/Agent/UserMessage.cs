/*
 * Notice for the user: a subject line and its message body.
 */
namespace AlveNix.Cag.Core.Agent
{
	public class UserMessage
	{
		public string Subject { get; set; }

		public string Message { get; set; }
	}
}
