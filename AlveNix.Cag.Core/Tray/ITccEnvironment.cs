namespace AlveNix.Cag.Core.Tray
{
	/// <summary>
	/// What the TCC reset policy needs of the system it runs on.
	/// </summary>
	public interface ITccEnvironment
	{
		string CurrentTeamId();

		string GetResetMarker();

		void SetResetMarker(string teamId);

		bool ResetService(string service);

		bool IsScreenCaptureAuthorized();

		bool IsAccessibilityAuthorized();
	}
}
