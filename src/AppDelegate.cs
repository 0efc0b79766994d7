/*
 * Application delegate that runs the TCC identity reset once launching has finished.
 */
using AppKit;
using Foundation;

namespace Tray_Mac
{
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public override void DidFinishLaunching(NSNotification notification)
		{
			TccIdentityReset.Run();
		}
	}
}
