/*
 * Holds one chat row for the table; the full constructor trims each string, so a null argument
 * stays null instead of the empty default.
 */
using System;

namespace Tray_Mac
{
	public class ChatMessage
	{
		public string Other { get; set; } = "";
		public string Message { get; set; } = "";
		public string Me { get; set; } = "";
		public string Time { get; set; } = "";
		public bool Delivered = true;

		public ChatMessage()
		{
		}

		public ChatMessage(string other, string message, string me, string time, bool delivered)
		{
			Other = other?.Trim();
			Message = message?.Trim();
			Me = me?.Trim();
			Time = time?.Trim();
			Delivered = delivered;
		}
	}
}
