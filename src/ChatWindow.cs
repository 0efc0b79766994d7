/*
 * Chat window that lists messages in a table and lets the user send new ones. AwakeFromNib
 * connects the table to one data source and the delegate, and it must run before ProcessMessage,
 * which appends to that source. Sending builds an agent message from the text box and raises
 * MessageSent, but it adds nothing to the table. A row for it appears only when
 * MessageSentResponse is called with the resulting state, which converts the state into a
 * ChatMessage.
 */
using System;

using Foundation;
using AppKit;
using AlveNix.Cag.Core.Agent;

namespace Tray_Mac
{
    [Register("ChatWindow")]
    public class ChatWindow : NSWindow
    {
        /// <summary>
        /// Shared with the table delegate; both read the same list.
        /// </summary>
        ChatMessageDataSource DataSource;
        /// <summary>
        /// Raised with Chat mode and a new message state each time non-empty text is sent.
        /// </summary>
        public event EventHandler<ChatArgs> MessageSent;
        public String SessionId { get; set; }

        #region Constructors

        // Called when created from unmanaged code
        public ChatWindow(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ChatWindow(NSCoder coder) : base(coder)
        {
        }

        // Shared initialization code
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            DataSource = new ChatMessageDataSource();
            tvMessages.DataSource = DataSource;
            tvMessages.Delegate = new ChatMessageTableDelegate(DataSource);
            btnSendMessage.Title = Localization.LocStr("chat.send.button", "");
            txtMessage.PlaceholderString = Localization.LocStr("chat.message.box.placeholder");

            // Ending an edit in the message box also sends, through the same empty-text check as
            // the button.
            txtMessage.EditingEnded += HandleEditingEnded;
        }

        public void ProcessMessage(ChatMessage message)
        {
            // Only received messages carry Other, so the title follows the latest remote sender;
            // the user's own messages leave it as it is.
            if (!string.IsNullOrEmpty(message.Other))
            {
                // Dynamic title replacement necessary
                Title = string.Format(Localization.LocStr("chat.window.title"), message.Other);
            }
            DataSource.Messages.Add(message);
            tvMessages.ReloadData();
            // The new message is last, so scrolling to Count - 1 keeps it in view after the
            // reload.
            tvMessages.ScrollRowToVisible(DataSource.Messages.Count - 1);
        }

        public void MessageSentResponse(ChatMessageState chatMessageState)
        {
            // Mine decides which side the user name goes on, and the other side is left empty,
            // which the delegate uses for colors and initials. Time keeps only the current
            // culture's short time of Date.
            ChatMessage message = new ChatMessage()
            {
                Me = chatMessageState.Mine ? chatMessageState.Message.UserName : string.Empty,
                Message = chatMessageState.Message.Text,
                Other = !chatMessageState.Mine ? chatMessageState.Message.UserName : string.Empty,
                Time = chatMessageState.Date.ToShortTimeString(),
                Delivered = chatMessageState.Delivered
            };
            ProcessMessage(message);
        }

        void HandleEditingEnded(object sender, EventArgs e)
        {
            ActionSendMessage(null);
        }

        [Outlet]
        NSButton btnSendMessage { get; set; }

        [Outlet]
        NSTableColumn ColumnMe { get; set; }

        [Outlet]
        NSTableColumn ColumnMessage { get; set; }

        [Outlet]
        NSTableColumn ColumnOther { get; set; }

        [Outlet]
        NSOutlineView ovTable { get; set; }

        [Outlet]
        NSTableView tvMessages { get; set; }

        [Outlet]
        NSTextField txtMessage { get; set; }

        [Action("ActionSendMessage:")]
        void ActionSendMessage(NSObject sender)
        {
            // Empty text sends nothing; text of spaces alone still goes out.
            if (string.IsNullOrEmpty(txtMessage.StringValue))
                return;

            AlveNix.Cag.Core.Agent.ChatMessage chatMessageRequest = new AlveNix.Cag.Core.Agent.ChatMessage
            {
                Text = txtMessage.StringValue
            };
            // Delivered keeps its default false here; the state is marked as the user's own and
            // stamped with local time.
            ChatMessageState chatMessageState = new ChatMessageState
            {
                Message = chatMessageRequest,
                Mine = true,
                Date = DateTime.Now
            };

            // Fire off event that message is written
            MessageSent?.Invoke(this, new ChatArgs(MessageMode.Chat, chatMessageState));

            // Cleared only after handlers return, so they read the text from the state.
            txtMessage.StringValue = string.Empty;
        }

        /// <summary>
        /// Each outlet is disposed and set to null, so later checks see null instead of a disposed
        /// object.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnSendMessage != null)
            {
                btnSendMessage.Dispose();
                btnSendMessage = null;
            }

            if (ColumnMe != null)
            {
                ColumnMe.Dispose();
                ColumnMe = null;
            }

            if (ColumnMessage != null)
            {
                ColumnMessage.Dispose();
                ColumnMessage = null;
            }

            if (ColumnOther != null)
            {
                ColumnOther.Dispose();
                ColumnOther = null;
            }

            if (ovTable != null)
            {
                ovTable.Dispose();
                ovTable = null;
            }

            if (tvMessages != null)
            {
                tvMessages.Dispose();
                tvMessages = null;
            }

            if (txtMessage != null)
            {
                txtMessage.Dispose();
                txtMessage = null;
            }
        }
        #endregion
    }
}
