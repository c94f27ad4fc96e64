// Stand-in for the Unity engine, which can't run here: only the members the module calls.
// The host (the example, the tests) sets Application. WWW reads file:// and jar:file://<zip>!/<entry>
// URLs at once; a bundle is a zip archive whose entries are its assets.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android
	}

	public static class Application
	{
		public static RuntimePlatform platform;
		public static string dataPath;
		public static string streamingAssetsPath;
		public static string persistentDataPath;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine (message);
		}
	}

	public class WWW
	{
		public bool isDone;
		public string error;
		public byte[] bytes;

		public WWW(string url)
		{
			try {
				if (url.StartsWith ("jar:file://")) {
					int bang = url.IndexOf ("!/");
					using (ZipArchive zip = ZipFile.OpenRead (url.Substring (11, bang - 11))) {
						bytes = ReadEntry (zip, url.Substring (bang + 2));
					}
					if (bytes == null)
						error = "no entry in archive: " + url;
				} else if (url.StartsWith ("file://")) {
					bytes = File.ReadAllBytes (url.Substring (7));
				} else {
					error = "unsupported url: " + url;
				}
			} catch (Exception e) {
				error = e.Message;
			}
			isDone = true;
		}

		public string text
		{
			get { return bytes == null ? null : Encoding.UTF8.GetString (bytes); }
		}

		public void Dispose()
		{
			bytes = null;
		}

		//an entry's bytes, or null when the archive has no such entry
		internal static byte[] ReadEntry(ZipArchive zip, string name)
		{
			ZipArchiveEntry entry = zip.GetEntry (name);
			if (entry == null)
				return null;
			using (Stream s = entry.Open ()) {
				MemoryStream ms = new MemoryStream ();
				s.CopyTo (ms);
				return ms.ToArray ();
			}
		}
	}

	public class Object
	{
	}

	public class TextAsset : Object
	{
		public readonly string text;

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public class AssetBundle
	{
		ZipArchive zip;

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			AssetBundle ab = new AssetBundle ();
			ab.zip = new ZipArchive (new MemoryStream (binary));
			return ab;
		}

		//only text assets are held here
		public T LoadAsset<T>(string name) where T : Object
		{
			byte[] data = WWW.ReadEntry (zip, name);
			if (data == null)
				return null;
			return new TextAsset (Encoding.UTF8.GetString (data)) as T;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			zip.Dispose ();
		}
	}
}
