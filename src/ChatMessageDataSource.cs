/*
 * Gives the chat table its row count from a message list that the window appends to and the table
 * delegate reads.
 */
using System;
using System.Collections.Generic;
using AppKit;

namespace Tray_Mac
{
    public class ChatMessageDataSource : NSTableViewDataSource
    {
        public List<ChatMessage> Messages = new List<ChatMessage>();

        public ChatMessageDataSource()
        {
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Messages.Count;
        }
    }
}
