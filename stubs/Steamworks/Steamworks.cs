// Stand-in for Steamworks.NET (the Steam store client API); no Steam client runs on this machine, so nothing initialises or is stored.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init() { return false; }
		public static void Shutdown() { }
		public static void RunCallbacks() { }
	}

	public static class SteamUserStats
	{
		public static bool SetAchievement(string pchName) { return false; }
		public static bool StoreStats() { return false; }
	}

	public static class SteamApps
	{
		public static string GetCurrentGameLanguage() { return "english"; }
	}
}
