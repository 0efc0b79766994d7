namespace AlveNix.Cag.Core.Tray
{
	public static class TccResetPolicy
	{
		/// <summary>
		/// Once for each Team ID the tray is signed with, clears the screen capture and
		/// accessibility grants that are not authorized now. The marker is written last, so a
		/// failure leaves it unset and the next launch tries again. Exceptions go to the caller.
		/// </summary>
		public static void Apply(ITccEnvironment env)
		{
			var teamId = env.CurrentTeamId();
			if (string.IsNullOrEmpty(teamId) || env.GetResetMarker() == teamId)
				return;

			if (!env.IsScreenCaptureAuthorized())
				env.ResetService("ScreenCapture");
			if (!env.IsAccessibilityAuthorized())
				env.ResetService("Accessibility");
			env.SetResetMarker(teamId);
		}
	}
}
