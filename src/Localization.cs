/*
 * Finds a localized string in the main bundle, falling back to the Base.lproj bundle and then to
 * the key itself. A sentinel default marks a missing key in the first lookup.
 */
using AppKit;
using Foundation;

namespace Tray_Mac
{
    public static class Localization
    {
		private static NSBundle LocStrFallbackBundle;

        public static string LocStr(string key, string comment = "")
        {
			string str = NSBundle.MainBundle.LocalizedString(key, "#NOTFOUND#", null);
			if (str == null || str == "#NOTFOUND#") {
				// The fallback bundle is loaded once and cached; if Base.lproj is absent it stays
				// null and is looked up again on the next miss.
				if (LocStrFallbackBundle == null) {
					// Get the base language directory.  This will not be affected by the
					// current language.
					var path = NSBundle.MainBundle.PathForResource ("Base", "lproj");
					if (!string.IsNullOrEmpty (path)) {
						LocStrFallbackBundle = NSBundle.FromPath (path);
					}
				}
				if (LocStrFallbackBundle != null) {
					str = LocStrFallbackBundle.LocalizedString (key, null, null);
				}
			}
			if (str == null)
				str = key;
            return str;
        }
    }
}
