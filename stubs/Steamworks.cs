// Stand-in of the Steamworks API: the Steam client is not running here, so nothing is owned and the game stays locked.
namespace Steamworks {
	public static class SteamAPI {
		// Steam is not running.
		public static bool Init() { return false; }
	}

	public struct AppId_t {
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public static class SteamApps {
		// No Steam client, so no app is owned.
		public static bool BIsSubscribedApp(AppId_t appID) { return false; }
	}
}
