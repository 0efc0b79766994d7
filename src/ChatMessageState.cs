/*
 * Describes an agent chat message with its sender flag, time and delivery outcome. ChatArgs pairs
 * it with a message mode for the event the chat window raises when the user sends.
 */
using System;

using AlveNix.Cag.Core.Agent;

namespace Tray_Mac
{
    public class ChatMessageState
    {
		public AlveNix.Cag.Core.Agent.ChatMessage Message { get; set; }

		public string RemoteSession { get; set; }

		public bool Mine { get; set; }

		public bool Delivered { get; set; }

		public DateTime Date { get; set; }

		public Exception DeliveryException { get; set; }
	}

    public class ChatArgs : EventArgs
	{
        public readonly MessageMode Mode;
        public readonly ChatMessageState MessageState;

        public ChatArgs(MessageMode mode, ChatMessageState messageState)
		{
            Mode = mode;
            MessageState = messageState;
        }
    }
}
