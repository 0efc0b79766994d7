// Stand-in for Xamarin.Mac's ObjCRuntime on a machine without macOS, where no Objective-C object
// stands behind a native handle.
using System;
using Foundation;

namespace ObjCRuntime
{
	public static class Constants
	{
		public const string CoreGraphicsLibrary = "/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics";
	}

	public static class Runtime
	{
		public static T GetNSObject<T>(IntPtr ptr) where T : NSObject => null;
	}
}
