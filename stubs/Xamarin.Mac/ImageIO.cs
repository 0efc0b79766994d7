// Stand-in for Xamarin.Mac's ImageIO on a machine without macOS, where no image can be captured
// to write: it lets the screenshot code build.
using System;
using CoreGraphics;

namespace ImageIO
{
	public class CGImageDestinationOptions
	{
	}

	public class CGImageDestination : IDisposable
	{
		public static CGImageDestination Create(CGDataConsumer consumer, string typeIdentifier, int imageCount) => new CGImageDestination();

		public void AddImage(CGImage image, CGImageDestinationOptions options)
		{
		}

		public bool Close() => true;

		public void Dispose()
		{
		}
	}
}
