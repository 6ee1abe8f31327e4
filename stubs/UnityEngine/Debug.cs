// Stand-in for the game engine (UnityEngine): not the engine; the log writes each message as one
// line to standard output and keeps it in EngineHost.Log.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			EngineHost.Log.Add(line);
			System.Console.Out.WriteLine(line);
		}
	}
}
