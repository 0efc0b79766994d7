using System;

using Foundation;
using AppKit;

namespace Tray_Mac
{
	[Register("SupportRequestWindow")]
	public class SupportRequestWindow : NSWindow
	{
		// Called when created from unmanaged code
		public SupportRequestWindow(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SupportRequestWindow(NSCoder coder) : base(coder)
		{
		}
	}
}
