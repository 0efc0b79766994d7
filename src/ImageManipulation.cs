/*
 * Converts System.Drawing images to AppKit NSImage by encoding them as PNG in memory, and captures
 * the main screen through CoreGraphics functions imported directly. The conversions give the
 * result a display size, 16 for icons and 176 for images by default. A capture either comes back
 * as an NSImage or is written as a JPEG to a path. In both cases the pointer from
 * CGWindowListCreateImage is released with CGImageRelease at the end.
 */
using AppKit;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using CoreGraphics;
using Foundation;
using ImageIO;
using MobileCoreServices;
using ObjCRuntime;

namespace Tray_Mac
{
    public class ImageManipulation
    {
        [DllImport(Constants.CoreGraphicsLibrary, EntryPoint = "CGDisplayCreateImage")]
        static extern IntPtr CGDisplayCreateImage(uint displayID);

        [DllImport(Constants.CoreGraphicsLibrary, EntryPoint = "CGWindowListCreateImage")]
        static extern IntPtr CGWindowListCreateImage(CGRect screenBounds, CGWindowListOption windowOption, uint windowID, CGWindowImageOption imageOption); 

        [DllImport(Constants.CoreGraphicsLibrary, EntryPoint = "CGImageRelease")]
        static extern void CGImageRelease(IntPtr image);

        /// <summary>
        /// Returns null for a null icon. The stream is rewound before NSImage reads it, and only
        /// the display Size becomes width by height; the pixels keep the icon's own resolution.
        /// </summary>
        public static NSImage IconToNSImage(System.Drawing.Icon icon, float width = 16, float height = 16)
        {
            if (icon == null)
                return null;

            using (var memoryStream = new System.IO.MemoryStream())
            using (var bitmap = icon.ToBitmap())
            {
                bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                memoryStream.Position = 0;
                var image = NSImage.FromStream(memoryStream);
                image.Size = new CGSize(width, height);
                return image;
            }
        }

        /// <summary>
        /// Unlike IconToNSImage, this resamples the pixels to width by height (176 by 176 by
        /// default) before encoding, inside an autorelease pool.
        /// </summary>
        public static NSImage ImageToNSImage(System.Drawing.Image image, float width = 176, float height = 176)
        {
            using (new NSAutoreleasePool())
            {
                if (image == null)
                    return null;

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    using (Bitmap bitmap = new Bitmap(image, (int)width, (int)height))
                        bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    memoryStream.Position = 0;
                    var nsImage = NSImage.FromStream(memoryStream);
                    nsImage.Size = new CGSize(width, height);
                    return nsImage;
                }
            }
        }

        public static NSImage TakeScreenshot()
        {
            // Rectangle of the main screen frame; All with window id 0 takes every window in that
            // area.
            CGRect rect = new CGRect(NSScreen.MainScreen.Frame.X, NSScreen.MainScreen.Frame.Y, NSScreen.MainScreen.Frame.Width, NSScreen.MainScreen.Frame.Height);
            var cgImg = CGWindowListCreateImage(rect, CGWindowListOption.All, 0, CGWindowImageOption.Default);
            CGImage img = new CGImage(cgImg);
            NSImage newImage = new NSImage(img, new CGSize(rect.Width, rect.Height));
            CGImageRelease(cgImg);
            return newImage;
        }

        public static void TakeScreenshotAndSaveToDisk(string path)
        {
            using (new NSAutoreleasePool())
            {
                CGRect rect = new CGRect(NSScreen.MainScreen.Frame.X, NSScreen.MainScreen.Frame.Y, NSScreen.MainScreen.Frame.Width, NSScreen.MainScreen.Frame.Height);
                // Uses OnScreenAboveWindow rather than the All option of TakeScreenshot.
                var cgImg = CGWindowListCreateImage(rect, CGWindowListOption.OnScreenAboveWindow, 0, CGWindowImageOption.Default);
                CGImage img = new CGImage(cgImg);
                using (NSUrl nsUrl = new NSUrl(path, false))
                {
                    using (CGDataConsumer consumer = new CGDataConsumer(nsUrl))
                    {
                        // JPEG destination for one image, written to the file through the URL
                        // consumer; Close finishes the write.
                        using (CGImageDestination destination = CGImageDestination.Create(consumer, UTType.JPEG, 1))
                        using (CGImage clone = img.Clone())
                        {
                            destination.AddImage(clone, (CGImageDestinationOptions)null);
                            destination.Close();
                        }
                    }                    
                }
                // The managed wrapper and the native pointer are both released after the file is
                // written.
                img.Dispose();
                CGImageRelease(cgImg);
            }
        }
    }
}
