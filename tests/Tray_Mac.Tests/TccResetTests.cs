/*
 * Tests of the TCC reset. One test runs the application's entry point and reads NLog's in-memory
 * log; the others call TccResetPolicy.Apply with a fake environment that records resets and marker
 * writes in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlveNix.Cag.Core.Tray;
using NLog;
using NLog.Targets;
using Xunit;

namespace Tray_Mac.Tests
{
	public class TccResetTests
	{
		/// <summary>
		/// SetResetMarker only records the call and never changes Marker; a failing ResetService
		/// throws before it records anything.
		/// </summary>
		class RecordingEnvironment : ITccEnvironment
		{
			public string TeamId = "TEAM1";
			public string Marker;
			public bool ScreenCaptureAuthorized;
			public bool AccessibilityAuthorized;
			public bool ResetFails;
			public readonly List<string> Calls = new List<string>();

			public string CurrentTeamId() => TeamId;

			public string GetResetMarker() => Marker;

			public void SetResetMarker(string teamId) => Calls.Add("marker " + teamId);

			public bool ResetService(string service)
			{
				if (ResetFails)
					throw new InvalidOperationException("tccutil failed");
				Calls.Add("reset " + service);
				return true;
			}

			public bool IsScreenCaptureAuthorized() => ScreenCaptureAuthorized;

			public bool IsAccessibilityAuthorized() => AccessibilityAuthorized;
		}

		[Fact]
		public void LaunchRunsTheResetPolicy()
		{
			var log = new MemoryTarget { Layout = "${message}" };
			LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().WriteTo(log));

			// Runs Main, whose stub NSApplication.Main calls AppDelegate.DidFinishLaunching at
			// once, so TccIdentityReset.Run has finished before Invoke returns.
			typeof(AppDelegate).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });

			// Without the Security framework the policy's Team ID lookup fails, and Run logs it.
			Assert.Contains("TCC identity reset check failed", log.Logs);
		}

		[Theory]
		[InlineData(true, false, new[] { "reset Accessibility", "marker TEAM1" })]
		[InlineData(false, true, new[] { "reset ScreenCapture", "marker TEAM1" })]
		public void NewTeamIdClearsUnauthorizedGrantsThenWritesTheMarker(bool screenCapture, bool accessibility, string[] calls)
		{
			// OLDTEAM differs from TEAM1, so the policy goes on; only the unauthorized service is
			// reset, and the marker write comes last.
			var env = new RecordingEnvironment { Marker = "OLDTEAM", ScreenCaptureAuthorized = screenCapture, AccessibilityAuthorized = accessibility };

			TccResetPolicy.Apply(env);

			Assert.Equal(calls, env.Calls);
		}

		[Theory]
		[InlineData("TEAM1", "TEAM1")]
		[InlineData(null, "TEAM1")]
		public void KnownMarkerOrUnknownTeamIdChangesNothing(string teamId, string marker)
		{
			// A null Team ID stops at the IsNullOrEmpty check; a marker equal to the Team ID stops
			// there too.
			var env = new RecordingEnvironment { TeamId = teamId, Marker = marker };

			TccResetPolicy.Apply(env);

			Assert.Empty(env.Calls);
		}

		[Fact]
		public void FailedResetLeavesTheMarkerUnwritten()
		{
			// Screen capture is unauthorized by default, so the first reset throws and
			// SetResetMarker is never reached.
			var env = new RecordingEnvironment { ResetFails = true };

			Assert.Throws<InvalidOperationException>(() => TccResetPolicy.Apply(env));
			Assert.Empty(env.Calls);
		}
	}
}
