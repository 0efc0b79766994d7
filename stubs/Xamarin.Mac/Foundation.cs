// Stand-in for Xamarin.Mac's Foundation on a machine without macOS: the members the project
// calls. The main bundle is the program's folder and the user defaults live in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	public class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector)
		{
			Selector = selector;
		}

		public string Selector { get; }
	}

	public class ActionAttribute : ExportAttribute
	{
		public ActionAttribute(string selector) : base(selector)
		{
		}
	}

	public class OutletAttribute : Attribute
	{
	}

	public class NSObject : IDisposable
	{
		public virtual void AwakeFromNib()
		{
		}

		/// <summary>
		/// Releases nothing here, while the Xamarin.Mac NSObject lets go of its native object on
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class NSCoder : NSObject
	{
	}

	public class NSNotification : NSObject
	{
	}

	public class NSAutoreleasePool : NSObject
	{
	}

	public class NSUrl : NSObject
	{
		public NSUrl(string path, bool isDir)
		{
		}
	}

	public class NSString : NSObject
	{
		readonly string value;

		public NSString(string str)
		{
			value = str;
		}

		public static explicit operator NSString(string str) => new NSString(str);

		public override bool Equals(object obj) => obj is NSString other && value == other.value;

		public override int GetHashCode() => value.GetHashCode();

		public override string ToString() => value;
	}

	public class NSDictionary : NSObject
	{
		readonly Dictionary<NSObject, NSObject> entries = new Dictionary<NSObject, NSObject>();

		public static NSDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys)
		{
			var dictionary = new NSDictionary();
			for (int i = 0; i < keys.Length; i++)
				dictionary.entries[keys[i]] = objects[i];
			return dictionary;
		}

		public NSObject ObjectForKey(NSObject key) => entries.TryGetValue(key, out var value) ? value : null;
	}

	public class NSBundle : NSObject
	{
		static readonly Regex Entry = new Regex("^\\s*\"(.*)\"\\s*=\\s*\"(.*)\"\\s*;\\s*$");
		// Each strings file is read once, as a bundle keeps its tables loaded.
		static readonly ConcurrentDictionary<string, Dictionary<string, string>> Tables = new ConcurrentDictionary<string, Dictionary<string, string>>();

		NSBundle(string path)
		{
			BundlePath = path;
		}

		public static NSBundle MainBundle { get; } = new NSBundle(AppDomain.CurrentDomain.BaseDirectory);

		public string BundlePath { get; }

		public static NSBundle FromPath(string path) => Directory.Exists(path) ? new NSBundle(path) : null;

		public string PathForResource(string name, string ofType)
		{
			// Looks only in the bundle folder itself, while a macOS bundle also searches its
			// Resources and .lproj folders.
			var path = Path.Combine(BundlePath, name + "." + ofType);
			return File.Exists(path) || Directory.Exists(path) ? path : null;
		}

		/// <summary>
		/// Reads the table of the current language, or the bundle's own table when the bundle is an
		/// .lproj folder. A missing key gives value, or the key when value is null or empty.
		/// </summary>
		public string LocalizedString(string key, string value, string table)
		{
			// Only the current UI language is tried, with no fallback to the development language
			// as on macOS.
			var folder = BundlePath.EndsWith(".lproj", StringComparison.Ordinal)
				? BundlePath
				: Path.Combine(BundlePath, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + ".lproj");
			var entries = Tables.GetOrAdd(Path.Combine(folder, (table ?? "Localizable") + ".strings"), file => File.Exists(file)
				? File.ReadLines(file).Select(line => Entry.Match(line)).Where(match => match.Success)
					.GroupBy(match => match.Groups[1].Value).ToDictionary(entry => entry.Key, entry => entry.First().Groups[2].Value)
				: new Dictionary<string, string>());
			if (entries.TryGetValue(key, out var found))
				return found;
			return string.IsNullOrEmpty(value) ? key : value;
		}
	}

	public class NSUserDefaults : NSObject
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults();

		public string StringForKey(string defaultName) => values.TryGetValue(defaultName, out var value) ? value : null;

		public void SetString(string value, string defaultName)
		{
			values[defaultName] = value;
		}

		public bool Synchronize() => true;
	}
}
