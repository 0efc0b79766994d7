/*
 * Supplies the macOS side of a shared TCC reset policy: a per-team marker in user defaults,
 * tccutil resets for this app's bundle, the signing team ID of the running code, and
 * screen-capture and accessibility checks. Run lets TccResetPolicy.Apply use these members, then
 * finishes a pending reset whose team ID is read from a file. That second step runs once per team
 * ID, tracked by its own marker. Failures in either step are logged, not thrown out of Run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using AppKit;
using Foundation;
using NLog;
using ObjCRuntime;
using AlveNix.Cag.Core.Tray;

namespace Tray_Mac
{
	// macOS implementation of TCC identity-reset bookkeeping.
	internal sealed class TccIdentityReset : ITccEnvironment
	{
		static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

		const string BundleId = "com.alvenix.tray";
		/// <summary>
		/// Two separate marker keys, so the policy's reset and the pending-file reset each run once
		/// per team ID, independently.
		/// </summary>
		const string MarkerKey = "TccResetDoneForTeam";
		const string FdaMarkerKey = "TccFdaResetDoneForTeam";
		const string TccutilPath = "/usr/bin/tccutil";

		const string PendingResetFile =
			"/Library/Application Support/AlveNix/tcc-state/tcc-reset-pending";

		const string SecurityFramework =
			"/System/Library/Frameworks/Security.framework/Security";
		const string CoreFoundationFramework =
			"/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

		const uint SecCSDefaultFlags = 0;
		/// <summary>
		/// Asks SecCodeCopySigningInformation for signing details, where the team ID is found.
		/// </summary>
		const uint SecCSSigningInformation = 1 << 1;

		const string CoreGraphicsFramework =
			"/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics";
		const string ApplicationServicesFramework =
			"/System/Library/Frameworks/ApplicationServices.framework/ApplicationServices";

		[DllImport(SecurityFramework, EntryPoint = "SecCodeCopySelf")]
		static extern int SecCodeCopySelf(uint flags, out IntPtr self);

		[DllImport(SecurityFramework, EntryPoint = "SecCodeCopySigningInformation")]
		static extern int SecCodeCopySigningInformation(IntPtr code, uint flags, out IntPtr information);

		[DllImport(CoreFoundationFramework, EntryPoint = "CFRelease")]
		static extern void CFRelease(IntPtr cf);

		[DllImport(CoreGraphicsFramework, EntryPoint = "CGPreflightScreenCaptureAccess")]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool CGPreflightScreenCaptureAccess();

		[DllImport(ApplicationServicesFramework, EntryPoint = "AXIsProcessTrusted")]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool AXIsProcessTrusted();

		public static void Run()
		{
			var env = new TccIdentityReset();

			try {
				TccResetPolicy.Apply(env);
			} catch (Exception ex) {
				Logger.Warn(ex, "TCC identity reset check failed");
			}

			// Best-effort: complete a pending reset of stale grants for the
			// Team ID this tray is now signed with.
			TryCompletePendingSystemReset(env);
		}

		static void TryCompletePendingSystemReset(TccIdentityReset env)
		{
			// No pending file means there is nothing to finish.
			if (!File.Exists(PendingResetFile))
				return;

			try {
				var pending = File.ReadAllText(PendingResetFile).Trim();
				// Goes on only when the file names the team this code is signed with; an empty or
				// mismatched file does nothing.
				if (string.IsNullOrEmpty(pending) || pending != env.CurrentTeamId())
					return;

				// A marker equal to the pending team means this reset has already run.
				if (env.GetFdaResetMarker() == pending)
					return;

				// Screen capture and accessibility are reset only when not granted now, so working
				// grants are kept; AppleEvents and SystemPolicyAllFiles are always reset.
				if (!env.IsScreenCaptureAuthorized())
					env.ResetService("ScreenCapture");
				if (!env.IsAccessibilityAuthorized())
					env.ResetService("Accessibility");
				env.ResetService("AppleEvents");
				env.ResetService("SystemPolicyAllFiles");
				// Written only after every reset returns; a reset that throws skips it, so the
				// whole sequence repeats next launch.
				env.SetFdaResetMarker(pending);
			} catch (Exception ex) {
				Logger.Warn(ex, "Pending TCC reset failed; will retry next launch");
			}
		}

		public string GetResetMarker()
		{
			return NSUserDefaults.StandardUserDefaults.StringForKey(MarkerKey);
		}

		public void SetResetMarker(string teamId)
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetString(teamId, MarkerKey);
			defaults.Synchronize();
		}

		string GetFdaResetMarker()
		{
			return NSUserDefaults.StandardUserDefaults.StringForKey(FdaMarkerKey);
		}

		void SetFdaResetMarker(string teamId)
		{
			var defaults = NSUserDefaults.StandardUserDefaults;
			defaults.SetString(teamId, FdaMarkerKey);
			defaults.Synchronize();
		}

		/// <summary>
		/// Runs tccutil reset for this bundle and reads its output before waiting. Returns true on
		/// exit code 0, and false when stderr reports "No such bundle identifier". Throws with the
		/// exit code and stderr for any other failure.
		/// </summary>
		public bool ResetService(string service)
		{
			var psi = new ProcessStartInfo(TccutilPath,
				"reset " + service + " " + BundleId) {
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};

			using (var process = Process.Start(psi)) {
				process.StandardOutput.ReadToEnd();
				var stderr = (process.StandardError.ReadToEnd() ?? string.Empty).Trim();
				process.WaitForExit();

				if (process.ExitCode == 0) {
					Logger.Info("Cleared stale TCC grant for " + service);
					return true;
				}

				if (stderr.IndexOf("No such bundle identifier", StringComparison.Ordinal) >= 0) {
					Logger.Debug("No TCC entry to clear for " + service);
					return false;
				}

				throw new InvalidOperationException(
					"tccutil reset " + service + " exited with " + process.ExitCode +
					(stderr.Length > 0 ? ": " + stderr : string.Empty));
			}
		}

		/// <summary>
		/// Reads the team ID from this process's own signature, or returns null if a Security call
		/// fails or the dictionary has no teamid entry.
		/// </summary>
		public string CurrentTeamId()
		{
			IntPtr code;
			if (SecCodeCopySelf(SecCSDefaultFlags, out code) != 0 || code == IntPtr.Zero) {
				return null;
			}

			// Both copied references are released in finally blocks, innermost first, even on the
			// early null returns.
			try {
				IntPtr info;
				if (SecCodeCopySigningInformation(code, SecCSSigningInformation, out info) != 0 || info == IntPtr.Zero) {
					return null;
				}

				try {
					var dict = Runtime.GetNSObject<NSDictionary>(info);
					if (dict == null) {
						return null;
					}

					using (var key = new NSString("teamid")) {
						var value = dict.ObjectForKey(key);
						return value == null ? null : value.ToString();
					}
				} finally {
					CFRelease(info);
				}
			} finally {
				CFRelease(code);
			}
		}

		/// <summary>
		/// If the framework lacks this function, the check reports granted, so no reset is
		/// triggered.
		/// </summary>
		public bool IsScreenCaptureAuthorized()
		{
			try {
				return CGPreflightScreenCaptureAccess();
			} catch (EntryPointNotFoundException) {
				return true;
			}
		}

		/// <summary>
		/// As with screen capture, a missing entry point counts as trusted.
		/// </summary>
		public bool IsAccessibilityAuthorized()
		{
			try {
				return AXIsProcessTrusted();
			} catch (EntryPointNotFoundException) {
				return true;
			}
		}
	}
}
