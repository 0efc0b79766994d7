// Stand-in for Xamarin.Mac on a machine without macOS: loads an Interface Builder XIB from the
// program's folder as a nib is loaded on a Mac, for the objects, outlets and actions that the
// project's XIBs hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	static class NibLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Only XIB elements named here become objects; others are skipped and their children go to
		/// the nearest made ancestor, while a real nib load builds every archived object.
		/// </summary>
		static readonly Dictionary<string, Type> Classes = new Dictionary<string, Type> {
			{ "window", typeof(NSWindow) },
			{ "view", typeof(NSView) },
			{ "tableView", typeof(NSTableView) },
			{ "tableColumn", typeof(NSTableColumn) },
			{ "textField", typeof(NSTextField) },
			{ "button", typeof(NSButton) }
		};

		public static void Load(string nibName, NSWindowController owner)
		{
			var document = XDocument.Load(Path.Combine(NSBundle.MainBundle.BundlePath, nibName + ".xib"));
			var objects = new Dictionary<string, NSObject> { { "-2", owner } };
			Make(document.Root.Element("objects"), null, objects);

			foreach (var outlet in document.Descendants("outlet")) {
				var source = SourceOf(outlet, objects);
				var destination = objects[(string)outlet.Attribute("destination")];
				var property = (string)outlet.Attribute("property");
				if (source == owner && property == "window")
					owner.window = (NSWindow)destination;
				else
					source.GetType().GetProperty(property, Members).SetValue(source, destination);
			}
			foreach (var action in document.Descendants("action")) {
				var control = (NSControl)SourceOf(action, objects);
				var target = objects[(string)action.Attribute("target")];
				var method = target.GetType().GetMethods(Members).Single(candidate =>
					candidate.GetCustomAttributes<ExportAttribute>().Any(export => export.Selector == (string)action.Attribute("selector")));
				control.Activated += (sender, e) => method.Invoke(target, new object[] { control });
			}
			foreach (var loaded in objects.Values)
				loaded.AwakeFromNib();
		}

		static NSObject SourceOf(XElement connection, Dictionary<string, NSObject> objects)
		{
			return objects[(string)connection.Parent.Parent.Attribute("id")];
		}

		// Makes the element's object when it is of a class the project uses, places it in its parent,
		// and goes on with the children.
		static void Make(XElement element, NSObject parent, Dictionary<string, NSObject> objects)
		{
			if (Classes.TryGetValue(element.Name.LocalName, out var type)) {
				var customClass = (string)element.Attribute("customClass");
				// Single throws when no type, or several, carry the Register name, where AppKit
				// logs an unknown class and uses the base class.
				if (customClass != null)
					type = AppDomain.CurrentDomain.GetAssemblies()
						.Where(assembly => assembly.GetReferencedAssemblies().Any(name => name.Name == "Xamarin.Mac"))
						.SelectMany(assembly => assembly.GetTypes())
						.Single(candidate => candidate.GetCustomAttribute<RegisterAttribute>(false)?.Name == customClass);
				var coder = type.GetConstructor(new[] { typeof(NSCoder) });
				var made = (NSObject)(coder != null ? coder.Invoke(new object[] { new NSCoder() }) : Activator.CreateInstance(type));
				var title = (string)element.Attribute("title") ?? (string)element.Element("tableHeaderCell")?.Attribute("title");
				if (title != null)
					type.GetProperty("Title").SetValue(made, title);

				if (parent is NSWindow window)
					window.ContentView = (NSView)made;
				else if (parent is NSTableView table)
					table.Columns.Add((NSTableColumn)made);
				else if (parent is NSView view)
					view.AddSubview((NSView)made);
				objects[(string)element.Attribute("id")] = made;
				parent = made;
			}
			foreach (var child in element.Elements())
				Make(child, parent, objects);
		}
	}
}
