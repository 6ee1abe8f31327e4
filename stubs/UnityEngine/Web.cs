// Stand-in for the game engine (UnityEngine): not the engine; there is no network here: a WWW
// request is done at once with the error "no network" and nothing received. WWWForm builds a real
// multipart/form-data body.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url) { this.url = url; }
		public WWW(string url, WWWForm form) { this.url = url; }

		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public string error { get { return "no network"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
	}

	public class WWWForm
	{
		const string Boundary = "----WWWFormBoundary7b3f2a";
		readonly List<string> names = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> mimeTypes = new List<string>();

		public void AddField(string fieldName, string value) { Add(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\""); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { Add(fieldName, contents ?? new byte[0], fileName, mimeType); }

		void Add(string name, byte[] value, string fileName, string mime)
		{
			names.Add(name);
			values.Add(value);
			fileNames.Add(fileName);
			mimeTypes.Add(mime);
		}

		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				for (int i = 0; i < names.Count; i++)
				{
					string head = "--" + Boundary + "\r\nContent-Type: " + mimeTypes[i] + "\r\nContent-disposition: form-data; name=\"" + names[i] + "\""
						+ (fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"" : "") + "\r\n\r\n";
					byte[] hb = Encoding.UTF8.GetBytes(head);
					s.Write(hb, 0, hb.Length);
					s.Write(values[i], 0, values[i].Length);
					s.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + Boundary + "--\r\n");
				s.Write(end, 0, end.Length);
				return s.ToArray();
			}
		}
	}
}
