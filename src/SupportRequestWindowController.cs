/*
 * Loads the SupportRequestWindow nib, and all three constructors run the empty Initialize. Window
 * casts base.Window, so it throws InvalidCastException if the loaded window is of another type.
 */
using System;
using AppKit;
using Foundation;

namespace Tray_Mac
{
	[Register ("SupportRequestWindowController")]
	public class SupportRequestWindowController : NSWindowController
	{
		public SupportRequestWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SupportRequestWindowController(NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		public SupportRequestWindowController() : base("SupportRequestWindow")
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		public new SupportRequestWindow Window {
			get { return (SupportRequestWindow)base.Window; }
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
