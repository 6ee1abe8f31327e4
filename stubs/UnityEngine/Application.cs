// Stand-in for the game engine (UnityEngine): not the engine; the app's settings and requests.
// The data folder and network state come from EngineHost; what the game asks for (open a URL,
// load a level, quit) is recorded there for the start and the tests to read.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath { get { return EngineHost.DataPath; } }
		public static NetworkReachability internetReachability { get { return EngineHost.Reachability; } }
		public static bool isMobilePlatform { get { return false; } }
		public static int targetFrameRate = -1;

		public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); }
		public static void LoadLevel(int index) { EngineHost.LoadedLevels.Add(index.ToString()); }
		public static void Quit() { EngineHost.QuitRequested = true; }
	}

	public static class SystemInfo
	{
		/// Stable for a data folder: a hash of its path.
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (SHA1 sha = SHA1.Create())
				{
					byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(EngineHost.DataPath ?? ""));
					return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
				}
			}
		}
		public static string deviceModel { get { return "EngineHost stand-in"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// Megabytes.
		public static int systemMemorySize { get { return 2048; } }
	}
}
