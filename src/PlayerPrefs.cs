using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PreviewLabs
{
	/// <summary>
	/// The game's save store. Keys are held in memory; saveGameOnDevice writes them to a file per
	/// slot under Application.persistentDataPath (slot 0 is the game, slots 1 to MAXBACKUPS are
	/// backups, 1 the newest) and loadGameFromDevice reads a slot back. The first line of a save is
	/// a hash of the rest, so a damaged save is never loaded. The same text is what goes to the
	/// server and comes back from it.
	/// A missing key reads as 0, false or null.
	/// </summary>
	public static class PlayerPrefs
	{
		public static PlayerBehaviourScript pbs;
		public static int lastLoadedFileSize = 0;

		private static int MAXBACKUPS = 5;

		// What the last load found: LOADOK, LOADMISSING (no save) or LOADDAMAGED (hash mismatch).
		private static int LOADOK = 0;
		private static int LOADMISSING = 1;
		private static int LOADDAMAGED = 2;
		private static int lastLoadResult = 0;

		private static Dictionary<string, object> playerPrefsHashtable = new Dictionary<string, object>();
		// The server copy read by handleServerLoad2, for the "2" accessors.
		private static Dictionary<string, object> serverPrefsHashtable = new Dictionary<string, object>();

		public static void setPbs(PlayerBehaviourScript p) {
			pbs = p;
		}

		public static bool doesHashKeyExist(string key) {
			return playerPrefsHashtable.ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			playerPrefsHashtable.Remove(key);
		}

		// Clears the keys in memory only; the saves on the device stay.
		public static void DeleteAll() {
			playerPrefsHashtable.Clear();
		}

		public static void SetInt(string key, int value) {
			playerPrefsHashtable[key] = value;
		}

		public static int GetInt(string key) {
			return get<int>(playerPrefsHashtable, key);
		}

		public static void SetLong(string key, long value) {
			playerPrefsHashtable[key] = value;
		}

		public static long GetLong(string key) {
			return get<long>(playerPrefsHashtable, key);
		}

		public static void SetFloat(string key, float value) {
			playerPrefsHashtable[key] = value;
		}

		public static float GetFloat(string key) {
			return get<float>(playerPrefsHashtable, key);
		}

		public static void SetBool(string key, bool value) {
			playerPrefsHashtable[key] = value;
		}

		public static bool GetBool(string key) {
			return get<bool>(playerPrefsHashtable, key);
		}

		// The game saves its records in fixed char buffers ended by a 0: a string is kept up to
		// its first 0, so a load reads back the records alone.
		public static void SetString(string key, string value) {
			if (value != null && value.IndexOf('\0') >= 0) {
				value = value.Substring(0, value.IndexOf('\0'));
			}
			playerPrefsHashtable[key] = value;
		}

		public static string GetString(string key) {
			return getString(playerPrefsHashtable, key);
		}

		public static bool GetBool2(string key) {
			return get<bool>(serverPrefsHashtable, key);
		}

		public static string GetString2(string key) {
			return getString(serverPrefsHashtable, key);
		}

		// A key that is missing, or kept as another type, reads as the type's default.
		private static T get<T>(Dictionary<string, object> table, string key) {
			object v;
			if (table.TryGetValue(key, out v) && v is T) {
				return (T)v;
			}
			return default(T);
		}

		private static string getString(Dictionary<string, object> table, string key) {
			object v;
			if (table.TryGetValue(key, out v)) {
				return v as string;
			}
			return null;
		}

		//
		// Device saves
		//

		private static string getSavePath(int slot) {
			return Path.Combine(Application.persistentDataPath, "playerprefs" + slot + ".txt");
		}

		public static void saveGameOnDevice(int slot = 0) {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(getSavePath(slot), serialize(playerPrefsHashtable));
		}

		/// <summary>
		/// Adds the keys saved in a slot to those in memory (callers DeleteAll first). A missing or
		/// damaged save loads nothing; verifyTrueLoad then decides what to do.
		/// </summary>
		public static void loadGameFromDevice(int slot) {
			string path = getSavePath(slot);
			if (!File.Exists(path)) {
				Debug.Log("PlayerPrefs: No game save in slot " + slot);
				lastLoadResult = LOADMISSING;
				return;
			}
			string text = File.ReadAllText(path);
			if (!deserialize(text, playerPrefsHashtable)) {
				Debug.Log("PlayerPrefs: Game save in slot " + slot + " is damaged");
				lastLoadResult = LOADDAMAGED;
				return;
			}
			lastLoadedFileSize = text.Length;
			lastLoadResult = LOADOK;
		}

		public static bool verifyGameSaveExists(int slot) {
			string path = getSavePath(slot);
			if (!File.Exists(path)) {
				return false;
			}
			return deserialize(File.ReadAllText(path), new Dictionary<string, object>());
		}

		/// <summary>
		/// Runs after the game is loaded. When that load found a damaged save, or no save while
		/// backups exist, the newest backup that verifies is loaded and written back to slot 0.
		/// With no such backup the game starts fresh.
		/// </summary>
		public static void verifyTrueLoad() {
			if (lastLoadResult == LOADOK) {
				return;
			}
			for (int i = 1; i <= MAXBACKUPS; i++) {
				if (verifyGameSaveExists(i)) {
					Debug.Log("PlayerPrefs: Restoring game save from backup " + i);
					DeleteAll();
					loadGameFromDevice(i);
					saveGameOnDevice(0);
					return;
				}
			}
			if (lastLoadResult == LOADDAMAGED) {
				Debug.Log("PlayerPrefs: No backup to restore, starting a new game");
			}
		}

		// Keeps the keys in memory as backup 1, moving the older backups down one slot; the
		// oldest one drops off.
		public static void makeBackupSave() {
			if (File.Exists(getSavePath(MAXBACKUPS))) {
				File.Delete(getSavePath(MAXBACKUPS));
			}
			for (int i = MAXBACKUPS - 1; i >= 1; i--) {
				if (File.Exists(getSavePath(i))) {
					File.Move(getSavePath(i), getSavePath(i + 1));
				}
			}
			saveGameOnDevice(1);
		}

		public static void deleteBackups() {
			for (int i = 1; i <= MAXBACKUPS; i++) {
				if (File.Exists(getSavePath(i))) {
					File.Delete(getSavePath(i));
				}
			}
		}

		//
		// Server saves
		//

		public static void handleServerSave(PlayerBehaviourScript p) {
			p.socialAPIControl.saveGame(serialize(playerPrefsHashtable));
		}

		// The server copy becomes the game in memory (callers DeleteAll first).
		public static void handleServerLoad(string data) {
			if (deserialize(data, playerPrefsHashtable)) {
				lastLoadResult = LOADOK;
			} else {
				Debug.Log("PlayerPrefs: Game save from server is damaged");
				lastLoadResult = LOADDAMAGED;
			}
		}

		// The server copy is only read for its details, through GetString2 and GetBool2.
		public static void handleServerLoad2(string data) {
			serverPrefsHashtable.Clear();
			if (!deserialize(data, serverPrefsHashtable)) {
				Debug.Log("PlayerPrefs: Game save from server is damaged");
			}
		}

		//
		// Save text: a hash line, then one "type<TAB>key<TAB>value" line per key
		//

		private static string serialize(Dictionary<string, object> table) {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in table) {
				string value;
				char type;
				if (kv.Value is int) {
					type = 'i';
					value = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				} else if (kv.Value is long) {
					type = 'l';
					value = ((long)kv.Value).ToString(CultureInfo.InvariantCulture);
				} else if (kv.Value is float) {
					type = 'f';
					value = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
				} else if (kv.Value is bool) {
					type = 'b';
					value = (bool)kv.Value ? "1" : "0";
				} else if (kv.Value is string) {
					type = 's';
					value = (string)kv.Value;
				} else {
					// A null string reads back as null when it is left out.
					continue;
				}
				sb.Append(type).Append('\t').Append(escape(kv.Key)).Append('\t').Append(escape(value)).Append('\n');
			}
			string body = sb.ToString();
			return hash(body) + "\n" + body;
		}

		// Adds the keys in text to table; false (and nothing added) when the hash does not match.
		private static bool deserialize(string text, Dictionary<string, object> table) {
			int nl = text.IndexOf('\n');
			if (nl < 0) {
				return false;
			}
			string body = text.Substring(nl + 1);
			if (text.Substring(0, nl) != hash(body)) {
				return false;
			}
			foreach (string line in body.Split('\n')) {
				if (line.Length == 0) {
					continue;
				}
				string[] parts = line.Split('\t');
				string key = unescape(parts[1]);
				string value = unescape(parts[2]);
				switch (parts[0]) {
					case "i":
						table[key] = int.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "l":
						table[key] = long.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "f":
						table[key] = float.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "b":
						table[key] = value == "1";
						break;
					default:
						table[key] = value;
						break;
				}
			}
			return true;
		}

		private static string hash(string body) {
			using (SHA256 sha = SHA256.Create()) {
				byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(body));
				return BitConverter.ToString(h).Replace("-", string.Empty);
			}
		}

		// The game packs numbers into string chars, so anything outside printable ASCII (and the
		// backslash) is written as \uXXXX.
		private static string escape(string s) {
			StringBuilder sb = new StringBuilder(s.Length);
			foreach (char c in s) {
				if (c == '\\' || c < ' ' || c > '~') {
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		private static string unescape(string s) {
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\') {
					sb.Append((char)int.Parse(s.Substring(i + 2, 4), NumberStyles.HexNumber));
					i += 5;
				} else {
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}
	}
}
