/*
 * Closable, resizable window showing one user message. It opens at 480 by 320 and cannot shrink
 * below that size.
 */
using CoreGraphics;
using AppKit;
using AlveNix.Cag.Core.Agent;

namespace Tray_Mac
{
    class UserMessageWindow : NSWindow
    {

        static readonly int MinWidth = 480;
        static readonly int MinHeight = 320;

        readonly UserMessageView view;

        public UserMessageWindow() : this(new CGRect(0, 0, MinWidth, MinHeight))
        {
        }

        private UserMessageWindow(CGRect rect) : base(rect, NSWindowStyle.Closable | NSWindowStyle.Titled | NSWindowStyle.Resizable, NSBackingStore.Retained, false)
        {
            view = new UserMessageView(rect);
            view.CloseButton.Activated += (s, e) => Close();

            ContentView = view;
            MinSize = rect.Size;
        }

        /// <summary>
        /// A null or empty subject or body becomes empty text, and the title is built from the
        /// subject field after it is set, so an empty subject fills the format with "".
        /// </summary>
        public void ProcessMessage(UserMessage message)
        {
            view.SubjectTextField.StringValue = string.IsNullOrEmpty(message.Subject)
                ? string.Empty
                : message.Subject;
            view.MessageTextView.Value = string.IsNullOrEmpty(message.Message)
                ? string.Empty
                : message.Message;
            view.MessageTextView.SizeToFit();

            Title = string.Format(Localization.LocStr("user.message.window.title"), view.SubjectTextField.StringValue);
        }

    }
}
