// Stand-in for Xamarin.Mac's CoreGraphics on a machine without macOS: geometry that holds its
// values, and the image types that the screenshot code hands to macOS, which is not here.
using System;
using Foundation;

namespace CoreGraphics
{
	public struct CGSize
	{
		public CGSize(nfloat width, nfloat height)
		{
			Width = width;
			Height = height;
		}

		public nfloat Width { get; set; }

		public nfloat Height { get; set; }
	}

	public struct CGRect
	{
		public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public nfloat X { get; set; }

		public nfloat Y { get; set; }

		public nfloat Width { get; set; }

		public nfloat Height { get; set; }

		public CGSize Size => new CGSize(Width, Height);
	}

	public enum CGWindowListOption : uint
	{
		All = 0,
		OnScreenAboveWindow = 1 << 1
	}

	public enum CGWindowImageOption : uint
	{
		Default = 0
	}

	public class CGImage : IDisposable
	{
		readonly IntPtr handle;

		public CGImage(IntPtr handle)
		{
			this.handle = handle;
		}

		public CGImage Clone() => new CGImage(handle);

		public void Dispose()
		{
		}
	}

	public class CGDataConsumer : IDisposable
	{
		public CGDataConsumer(NSUrl url)
		{
		}

		public void Dispose()
		{
		}
	}
}
