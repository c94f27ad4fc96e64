// The start: does the host's part (what Unity and xLua do in the game) and prints what the module gives back.
using System;
using System.IO;
using System.Text.Json;
using HotUpdate;
using UnityEngine;

class Program
{
	static int Main(string[] args)
	{
		// Four arguments are needed because args[3], the gate file, is read in every run; Lua file
		// names from index 4 on are optional.
		if (args.Length < 4) {
			Console.WriteLine ("usage: example <platform> <dataPath> <persistentDataPath> <gate.json> <lua file>...");
			return 1;
		}
		// Enum.Parse takes the member's name as written, e.g. Android or WindowsEditor, and throws
		// on any other text.
		Application.platform = Enum.Parse<RuntimePlatform> (args[0]);
		Application.dataPath = Path.GetFullPath (args[1]);
		Application.streamingAssetsPath = Application.dataPath;
		Application.persistentDataPath = Path.GetFullPath (args[2]);

		// Application must be set first: the singleton is created on this first access and takes
		// its paths from Application.
		HotUpdateConfig config = HotUpdateConfig.Instance;
		Console.WriteLine ("streamingAssetPathUrl: " + config.streamingAssetPathUrl);
		Console.WriteLine ("externalStorePathUrl: " + config.externalStorePathUrl);
		Console.WriteLine ("remoteGateConfigUrl: " + config.remoteGateConfigUrl);
		Console.WriteLine ("engineVersion: " + config.engineVersion);
		Console.WriteLine ("producetAppUrl: " + config.producetAppUrl);
		Console.WriteLine ("producetRateUrl: " + config.producetRateUrl);

		//the game's JSON reader fills public fields
		ServerGateInfo info = JsonSerializer.Deserialize<ServerGateInfo> (File.ReadAllText (args[3]), new JsonSerializerOptions { IncludeFields = true });
		Console.WriteLine ("minEngineVersion: " + info.GetMinEngineVersion ());
		Console.WriteLine ("resourceVersion: " + info.GetResourceVersion ());
		Console.WriteLine ("gateCloseAppsflyer: " + info.isGateCloseAppsflyer ());
		Console.WriteLine ("downloadPath: " + config.GetDownLoadPathByServerInfo (info));

		// Decides between the external store and streaming assets before any Lua file is loaded.
		AssetBundleManager.UseExternalStoreResource ();
		for (int i = 4; i < args.Length; i++) {
			Console.WriteLine ("--- " + args[i]);
			// Each file's text is printed whole; a file found nowhere prints an empty line.
			Console.WriteLine (AssetBundleManager.LoadLuaFile (args[i]));
		}
		return 0;
	}
}
