/*
 * Content view for a read-only message window: a subject line, a non-editable text view and a
 * close button stacked top to bottom with Auto Layout. IsFlipped makes y grow downward to match
 * that order. The constraints keep 10-point margins around all three and push the button to the
 * right edge. After a live resize, the text view's height is set again from the view.
 */
using CoreGraphics;
using AppKit;
using Foundation;

namespace Tray_Mac
{
    class UserMessageView : NSView
    {
        public NSButton CloseButton { get; }
        public NSTextField SubjectTextField { get; }
        public NSTextView MessageTextView { get; }
        public override bool IsFlipped => true;

        public UserMessageView(CGRect rect) : base(rect)
        {
            AutoresizesSubviews = true;

            CloseButton = new NSButton()
            {
                Title = Localization.LocStr("user.message.button.close")
            };
            CloseButton.TranslatesAutoresizingMaskIntoConstraints = false;

            SubjectTextField = new NSTextField();
            SubjectTextField.UsesSingleLineMode = false;
            SubjectTextField.Editable = false;
            SubjectTextField.DrawsBackground = false;
            SubjectTextField.Bordered = false;
            SubjectTextField.TranslatesAutoresizingMaskIntoConstraints = false;
            SubjectTextField.StringValue = "subject";

            MessageTextView = new NSTextView()
            {
				Editable = false,
                TranslatesAutoresizingMaskIntoConstraints = false,
            };
			MessageTextView.Value = "message";

            MessageTextView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            // For the 480 by 320 rect that UserMessageWindow passes, the text view's minimum is
            // 460 by 240.
            MessageTextView.MinSize = new CGSize(rect.Width - 20, rect.Height - 80);

            // Subviews must be added before constraints that name them are activated.
            AddSubview(SubjectTextField);
            AddSubview(MessageTextView);
            AddSubview(CloseButton);

            var horizontal1 = "|-10-[sub]-10-|";
            var horizontal2 = "|-10-[mes]-10-|";
            // One vertical chain fixes the order and spacing of subject, message and button.
            var vertical = "V:|-10-[sub]-10-[mes]-10-[btn]-10-|";
            // Only a trailing margin, so the button sits at the right edge at its own width.
            var horizontal3 = "[btn]-10-|";

            // The keys sub, mes and btn are the names the format strings use.
            var views = NSDictionary.FromObjectsAndKeys(
                new NSObject[] { SubjectTextField, MessageTextView, CloseButton },
                new NSObject[] { (NSString)"sub", (NSString)"mes", (NSString)"btn" }
            );

            NSLayoutConstraint.ActivateConstraints(
                NSLayoutConstraint.FromVisualFormat(horizontal1, 0, null, views)
            );
            NSLayoutConstraint.ActivateConstraints(
                NSLayoutConstraint.FromVisualFormat(horizontal2, 0, null, views)
            );
            NSLayoutConstraint.ActivateConstraints(
                NSLayoutConstraint.FromVisualFormat(vertical, 0, null, views)
            );
            NSLayoutConstraint.ActivateConstraints(
                NSLayoutConstraint.FromVisualFormat(horizontal3, 0, null, views)
            );
        }


        /// <summary>
        /// Once the user stops resizing, the text view takes the view's full height and keeps its
        /// own width.
        /// </summary>
        public override void ViewDidEndLiveResize()
        {
            base.ViewDidEndLiveResize();

            MessageTextView.SetFrameSize(new CGSize(MessageTextView.Frame.Width, Frame.Height));
        }

    }
}
