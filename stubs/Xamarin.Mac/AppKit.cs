// Stand-in for Xamarin.Mac's AppKit on a machine without macOS: the members the project calls.
// Properties hold their values; nothing is drawn, laid out or rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSTextAlignment { Right = 1, Center = 2, Justified = 3 }

	public enum NSUserInterfaceLayoutOrientation { Horizontal, Vertical }

	public enum NSStackViewGravity { Top = 1, Bottom = 3 }

	public enum NSStackViewDistribution { Fill = 0 }

	public enum NSLayoutAttribute { Width = 7 }

	public enum NSLayoutConstraintOrientation { Horizontal, Vertical }

	public enum NSLayoutFormatOptions { None = 0 }

	[Flags]
	public enum NSViewResizingMask { WidthSizable = 2, HeightSizable = 16 }

	[Flags]
	public enum NSWindowStyle { Titled = 1, Closable = 2, Resizable = 8 }

	public enum NSBackingStore { Retained = 0 }

	public class NSApplication : NSObject
	{
		public static NSApplication SharedApplication { get; private set; }

		public NSApplicationDelegate Delegate { get; set; }

		public static void Init()
		{
			SharedApplication = new NSApplication();
		}

		// Without an event loop, running the application is finishing its launch.
		public static void Main(string[] args)
		{
			// Returns as soon as the delegate has been told, while AppKit's Main runs the event
			// loop and returns only when the application ends.
			SharedApplication.Delegate?.DidFinishLaunching(new NSNotification());
		}
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching(NSNotification notification)
		{
		}
	}

	public class NSColor : NSObject
	{
		readonly (int, int, int, int) rgba;

		NSColor(int red, int green, int blue, int alpha)
		{
			rgba = (red, green, blue, alpha);
		}

		public static NSColor Clear { get; } = new NSColor(0, 0, 0, 0);

		public static NSColor White { get; } = new NSColor(255, 255, 255, 255);

		public static NSColor FromRgb(int red, int green, int blue) => new NSColor(red, green, blue, 255);

		public override bool Equals(object obj) => obj is NSColor other && rgba.Equals(other.rgba);

		public override int GetHashCode() => rgba.GetHashCode();
	}

	public class NSFont : NSObject
	{
		/// <summary>
		/// Any name and size give a new font here, while AppKit gives null for a font name it
		/// cannot find.
		/// </summary>
		public static NSFont FromFontName(string fontName, nfloat fontSize) => new NSFont();
	}

	public class NSImage : NSObject
	{
		NSImage()
		{
		}

		public NSImage(CGImage cgImage, CGSize size)
		{
			Size = size;
		}

		public CGSize Size { get; set; }

		/// <summary>
		/// Reads the stream from where it stands; null when no image data is there.
		/// </summary>
		public static NSImage FromStream(Stream stream)
		{
			var data = new MemoryStream();
			stream.CopyTo(data);
			try {
				using (var image = System.Drawing.Image.FromStream(data))
					return new NSImage { Size = new CGSize(image.Width, image.Height) };
			} catch (ArgumentException) {
				return null;
			}
		}
	}

	public class NSScreen : NSObject
	{
		// No screen is attached on this machine.
		public static NSScreen MainScreen { get; }

		public CGRect Frame { get; }
	}

	public class NSLayoutConstraint : NSObject
	{
		/// <summary>
		/// Gives no constraints for any format, while AppKit parses the format and throws on a
		/// malformed one.
		/// </summary>
		public static NSLayoutConstraint[] FromVisualFormat(string format, NSLayoutFormatOptions formatOptions, NSDictionary metrics, NSDictionary views) => new NSLayoutConstraint[0];

		public static void ActivateConstraints(NSLayoutConstraint[] constraints)
		{
		}
	}

	public class NSView : NSObject
	{
		readonly List<NSView> subviews = new List<NSView>();

		public NSView()
		{
		}

		public NSView(CGRect frameRect)
		{
			Frame = frameRect;
		}

		public CGRect Frame { get; set; }

		public string Identifier { get; set; }

		public bool AutoresizesSubviews { get; set; }

		public bool TranslatesAutoresizingMaskIntoConstraints { get; set; }

		public NSViewResizingMask AutoresizingMask { get; set; }

		public virtual bool IsFlipped => false;

		public NSView[] Subviews => subviews.ToArray();

		public void AddSubview(NSView aView)
		{
			subviews.Add(aView);
		}

		public void SetFrameSize(CGSize newSize)
		{
			Frame = new CGRect(Frame.X, Frame.Y, newSize.Width, newSize.Height);
		}

		public virtual void ViewDidEndLiveResize()
		{
		}
	}

	public class NSControl : NSView
	{
		public event EventHandler Activated;

		public string StringValue { get; set; } = string.Empty;

		public NSFont Font { get; set; }

		public NSTextAlignment Alignment { get; set; }

		public void SizeToFit()
		{
		}

		public void PerformClick(NSObject sender)
		{
			Activated?.Invoke(this, EventArgs.Empty);
		}
	}

	public class NSButton : NSControl
	{
		public string Title { get; set; }
	}

	public class NSTextField : NSControl
	{
		public event EventHandler EditingEnded;

		public NSColor BackgroundColor { get; set; }

		public NSColor TextColor { get; set; }

		public bool Bordered { get; set; }

		public bool Selectable { get; set; }

		public bool Editable { get; set; }

		public bool AllowsEditingTextAttributes { get; set; }

		public bool UsesSingleLineMode { get; set; }

		public bool DrawsBackground { get; set; }

		public string PlaceholderString { get; set; }

		// What Return or leaving the field ends in.
		public void DidEndEditing(NSNotification notification)
		{
			EditingEnded?.Invoke(this, EventArgs.Empty);
		}
	}

	public class NSTextView : NSView
	{
		public bool Editable { get; set; }

		public string Value { get; set; } = string.Empty;

		public CGSize MinSize { get; set; }

		public void SizeToFit()
		{
		}
	}

	public class NSStackView : NSView
	{
		public NSUserInterfaceLayoutOrientation Orientation { get; set; }

		public NSLayoutAttribute Alignment { get; set; }

		public nfloat Spacing { get; set; }

		public NSStackViewDistribution Distribution { get; set; }

		public void AddView(NSView view, NSStackViewGravity gravity)
		{
			AddSubview(view);
		}

		public void SetHuggingPriority(float priority, NSLayoutConstraintOrientation orientation)
		{
		}
	}

	public class NSTableColumn : NSObject
	{
		public string Title { get; set; }
	}

	public interface INSTableViewDataSource
	{
		nint GetRowCount(NSTableView tableView);
	}

	public interface INSTableViewDelegate
	{
		nfloat GetRowHeight(NSTableView tableView, nint row);

		NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row);
	}

	public abstract class NSTableViewDataSource : NSObject, INSTableViewDataSource
	{
		public abstract nint GetRowCount(NSTableView tableView);
	}

	public abstract class NSTableViewDelegate : NSObject, INSTableViewDelegate
	{
		public abstract nfloat GetRowHeight(NSTableView tableView, nint row);

		public abstract NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row);
	}

	public class NSTableView : NSView
	{
		internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
		readonly List<NSView> reusable = new List<NSView>();
		NSView[,] views = new NSView[0, 0];

		public INSTableViewDataSource DataSource { get; set; }

		public INSTableViewDelegate Delegate { get; set; }

		/// <summary>
		/// Asks for every row's height and cells. The cells of the previous load become reusable
		/// by their Identifier.
		/// </summary>
		public void ReloadData()
		{
			reusable.AddRange(views.Cast<NSView>().Where(view => view?.Identifier != null));
			// AppKit asks lazily, only for the rows it shows, and keeps cells in row views under
			// Subviews; here every row is asked for at once and cells stay only in this grid.
			var rows = (int)DataSource.GetRowCount(this);
			views = new NSView[rows, Columns.Count];
			for (int row = 0; row < rows; row++) {
				Delegate.GetRowHeight(this, row);
				for (int column = 0; column < Columns.Count; column++)
					views[row, column] = Delegate.GetViewForItem(this, Columns[column], row);
			}
		}

		public NSView MakeView(string identifier, NSObject owner)
		{
			// Gives null when no reusable cell has the identifier, and ignores owner, while AppKit
			// would first make one from a cell view registered for that identifier in the table's
			// nib.
			var view = reusable.FirstOrDefault(candidate => candidate.Identifier == identifier);
			reusable.Remove(view);
			return view;
		}

		/// <summary>
		/// makeIfNecessary is ignored: only cells of the last ReloadData come back, and an index
		/// outside them throws here.
		/// </summary>
		public NSView GetView(nint column, nint row, bool makeIfNecessary) => views[row, column];

		public void ScrollRowToVisible(nint row)
		{
		}
	}

	public class NSOutlineView : NSTableView
	{
	}

	public class NSWindow : NSObject
	{
		public NSWindow(IntPtr handle)
		{
		}

		public NSWindow(NSCoder coder)
		{
		}

		public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
		{
		}

		public event EventHandler WillClose;

		public string Title { get; set; } = string.Empty;

		public NSView ContentView { get; set; }

		public CGSize MinSize { get; set; }

		public void Close()
		{
			WillClose?.Invoke(this, EventArgs.Empty);
		}
	}

	public class NSWindowController : NSObject
	{
		string windowNibName;
		internal NSWindow window;

		public NSWindowController(IntPtr handle)
		{
		}

		public NSWindowController(NSCoder coder)
		{
		}

		public NSWindowController(string windowNibName)
		{
			this.windowNibName = windowNibName;
		}

		// The nib is loaded on first access.
		public NSWindow Window {
			get {
				if (windowNibName != null) {
					var nibName = windowNibName;
					windowNibName = null;
					NibLoader.Load(nibName, this);
				}
				return window;
			}
		}
	}
}
