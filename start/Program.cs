// The start: what the engine host does. It builds the scene (Scene), then runs the player loop for
// a number of frames at the fixed step, giving the game the input of an input script. The game's
// Debug.Log lines go to standard output as they come. When the game loads level 0 the scene is
// built again on the same data folder and the run goes on; when it quits, the app closes and the
// run ends.
//
//   dotnet run --project start -- [--data DIR] [--frames N] [--input FILE] [--fb-user "First Last"]
//                                 [--server DIR]
//   --data     Application.persistentDataPath: the device's saved game (default: a temp folder)
//   --frames   frames to run (default: 600, 20 s, or up to the input script's last action)
//   --input    input script, one action a line (screen pixels, origin bottom-left):
//              FRAME tap X Y                   mouse down on that frame, up on the next
//              FRAME drag X1 Y1 X2 Y2 FRAMES   mouse held, moved from X1 Y1 to X2 Y2 over FRAMES frames
//              FRAME pinch X Y D1 D2 FRAMES    two touches about X Y, D1 apart, to D2 apart over FRAMES frames
//              FRAME screen                    prints what the screen shows after that frame
//              FRAME pause / FRAME resume      the app goes to the background / comes back
//              FRAME offline / FRAME online    the device loses / gets back the network
//              FRAME quit                      the app closes (focus lost, paused, OnApplicationQuit), the run ends
//              blank lines and lines starting with # are skipped
//   --fb-user  the Facebook stand-in's signed-in user (else sign-in is cancelled)
//   --server   the social API stand-in's server folder (default: DIR/server)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	class Cue
	{
		public int frame;
		public string verb;
		public float[] args;
	}

	public static int Main(string[] argv)
	{
		string data = null, input = null;
		int frames = -1;
		for (int i = 0; i < argv.Length; i++)
		{
			string value = i + 1 < argv.Length ? argv[i + 1] : null;
			switch (argv[i])
			{
				case "--data": data = value; i++; break;
				case "--frames": frames = int.Parse(value, CultureInfo.InvariantCulture); i++; break;
				case "--input": input = value; i++; break;
				case "--fb-user": Facebook.Unity.FB.StandInUser = value; i++; break;
				case "--server": SocialApiManager.StandInFolder = Path.GetFullPath(value); i++; break;
				default:
					Console.Error.WriteLine("usage: Start [--data DIR] [--frames N] [--input FILE] [--fb-user NAME] [--server DIR]");
					return 2;
			}
		}
		string[] script = input == null ? new string[0] : File.ReadAllLines(input);
		// Without --frames: 600, or up to the script's last action.
		if (frames < 0)
		{
			frames = 600;
			foreach (Cue a in Read(script)) frames = Math.Max(frames, a.frame);
		}

		Scene.Build();
		if (data != null) EngineHost.DataPath = Path.GetFullPath(data);
		frames = Run(frames, script, Console.Out);
		Console.Error.WriteLine("start: " + frames + " frames run, " + EngineHost.Exceptions.Count + " exceptions");
		return 0;
	}

	/// Runs frames 1..frames of the built scene with the input script's lines. A frame's taps,
	/// drags and pinches are its input; after it has run, its other actions happen in the script's
	/// order (screen prints go to output). While paused no frame runs. After a frame in which the
	/// game loaded level 0 the scene is built again on the same data folder; one in which it quit
	/// ends the run as a quit does. Returns the frames run.
	public static int Run(int frames, IEnumerable<string> lines, TextWriter output)
	{
		List<Cue> script = Read(lines);

		// Mouse per frame from taps and drags: position and whether it is held; touches from pinches.
		Dictionary<int, float[]> mouse = new Dictionary<int, float[]>();
		Dictionary<int, Vector2[]> touches = new Dictionary<int, Vector2[]>();
		foreach (Cue a in script)
		{
			if (a.verb == "tap")
			{
				mouse[a.frame] = new[] { a.args[0], a.args[1], 1f };
				if (!mouse.ContainsKey(a.frame + 1)) mouse[a.frame + 1] = new[] { a.args[0], a.args[1], 0f };
			}
			else if (a.verb == "drag")
			{
				int steps = Math.Max(1, (int)a.args[4]);
				for (int k = 0; k <= steps; k++)
				{
					float t = (float)k / steps;
					mouse[a.frame + k] = new[] { a.args[0] + (a.args[2] - a.args[0]) * t, a.args[1] + (a.args[3] - a.args[1]) * t, 1f };
				}
				mouse[a.frame + steps + 1] = new[] { a.args[2], a.args[3], 0f };
			}
			else if (a.verb == "pinch")
			{
				int steps = Math.Max(1, (int)a.args[4]);
				for (int k = 0; k <= steps; k++)
				{
					float half = (a.args[2] + (a.args[3] - a.args[2]) * k / steps) / 2f;
					touches[a.frame + k] = new[] { new Vector2(a.args[0] - half, a.args[1]), new Vector2(a.args[0] + half, a.args[1]) };
				}
				touches[a.frame + steps + 1] = new Vector2[0];
			}
		}

		bool paused = false;
		int next = 0;
		for (int frame = 1; frame <= frames; frame++)
		{
			float[] m;
			Vector2[] t;
			if (mouse.TryGetValue(frame, out m)) EngineHost.SetMouse(m[0], m[1], m[2] > 0f);
			if (touches.TryGetValue(frame, out t)) EngineHost.SetTouches(t);
			if (!paused) EngineHost.Step();
			for (; next < script.Count && script[next].frame <= frame && !EngineHost.QuitRequested; next++)
			{
				Cue a = script[next];
				switch (a.verb)
				{
					case "screen":
						output.Write("---- screen at frame " + frame + "\n" + ScreenRecord.Describe() + "----\n");
						break;
					case "pause":
						// As the engine on a device: focus goes, then the app pauses; back in reverse.
						if (!paused) { EngineHost.Focus(false); EngineHost.Pause(true); }
						paused = true;
						break;
					case "resume":
						if (paused) { EngineHost.Pause(false); EngineHost.Focus(true); }
						paused = false;
						break;
					case "offline":
					case "online":
						EngineHost.Reachability = a.verb == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
						break;
					case "quit":
						EngineHost.QuitRequested = true;
						break;
				}
			}
			if (EngineHost.QuitRequested)
			{
				// As a device closes the app: focus goes, the app pauses, then it quits.
				if (!paused) { EngineHost.Focus(false); EngineHost.Pause(true); }
				EngineHost.Quit();
				return frame;
			}
			if (EngineHost.LoadedLevels.Count > 0)
			{
				// As the engine loads the scene again: the device (data folder, network) and the
				// exceptions seen so far stay.
				string data = EngineHost.DataPath;
				NetworkReachability network = EngineHost.Reachability;
				List<Exception> seen = new List<Exception>(EngineHost.Exceptions);
				Scene.Build();
				EngineHost.DataPath = data;
				EngineHost.Reachability = network;
				EngineHost.Exceptions.AddRange(seen);
			}
		}
		return frames;
	}

	static List<Cue> Read(IEnumerable<string> lines)
	{
		List<Cue> script = new List<Cue>();
		int n = 0;
		foreach (string raw in lines)
		{
			n++;
			string line = raw.Trim();
			if (line.Length == 0 || line[0] == '#') continue;
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			Cue a = new Cue();
			int want = -1;
			if (w.Length >= 2 && int.TryParse(w[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out a.frame))
			{
				a.verb = w[1];
				want = a.verb == "tap" ? 2 : a.verb == "drag" || a.verb == "pinch" ? 5 : Array.IndexOf(new[] { "screen", "pause", "resume", "offline", "online", "quit" }, a.verb) >= 0 ? 0 : -1;
			}
			if (want < 0 || w.Length != want + 2) throw new InvalidDataException("input script line " + n + ": not an action: " + line);
			a.args = new float[want];
			for (int i = 0; i < want; i++) a.args[i] = float.Parse(w[i + 2], CultureInfo.InvariantCulture);
			script.Add(a);
		}
		// A stable sort: actions on one frame keep the script's order.
		return script.OrderBy(c => c.frame).ToList();
	}
}
