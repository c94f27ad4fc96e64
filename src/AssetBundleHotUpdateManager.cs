/*
 * Derives a manifest key from a bundle path: the file name, with as many trailing characters
 * dropped as the bundle extension has, lower-cased.
 */
using Libs;
using System.IO;

namespace HotUpdate
{
	public class AssetBundleHotUpdateManager : Singleton<AssetBundleHotUpdateManager>
	{
		//bundle file path -> manifest key: autoUpdate/Main.lua.unity3d -> main.lua
		public string GetABFileId(string path)
		{
			string name = Path.GetFileName (path);
			return name.Substring (0, name.Length - HotUpdateConfig.ABExtention.Length).ToLower ();
		}
	}
}
