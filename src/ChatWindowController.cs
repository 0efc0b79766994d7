using System;

using Foundation;
using AppKit;
using AlveNix.Cag.Core.Agent;

namespace Tray_Mac
{
    [Register("ChatWindowController")]
    public class ChatWindowController : NSWindowController
    {
        #region Constructors

        // Called when created from unmanaged code
        public ChatWindowController(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ChatWindowController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public ChatWindowController() : base("ChatWindow")
        {
        }

        // Shared initialization code
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        //strongly typed window accessor
        public new ChatWindow Window
        {
            // The nib's window must be a ChatWindow, or this cast throws.
            get { return (ChatWindow)base.Window; }
        }

        public void ProcessChatMessage(ChatMessage message)
        {
            // Window loads the nib on first access, so this works before the window is shown.
            Window.ProcessMessage(message);
        }

        #endregion
    }
}
