using System;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using HotUpdate;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//HotUpdateConfig.Instance and AssetBundleManager keep static state: the host is set once, as in the game
public class HotUpdateTests
{
	/// <summary>
	/// A fresh GUID folder for each test run, so files left by earlier runs cannot affect the store
	/// checks.
	/// </summary>
	static readonly string root = Path.Combine (Path.GetTempPath (), "hotupdate-tests-" + Guid.NewGuid ().ToString ("N"));
	static readonly string data = Path.Combine (root, "data");
	static readonly string store = Path.Combine (root, "store");
	static readonly string autoUpdate = Path.Combine (store, "autoUpdate");

	/// <summary>
	/// Runs before any test touches the singleton, so HotUpdateConfig.Instance is built once with
	/// editor paths: streaming assets in data, the store in store.
	/// </summary>
	static HotUpdateTests()
	{
		Directory.CreateDirectory (Path.Combine (data, "lua"));
		File.WriteAllText (Path.Combine (data, "lua", "A.lua"), "A streaming");
		File.WriteAllText (Path.Combine (data, "lua", "B.lua"), "B streaming");
		Application.platform = RuntimePlatform.WindowsEditor;
		Application.dataPath = data;
		Application.streamingAssetsPath = data;
		Application.persistentDataPath = store;
	}

	/// <summary>
	/// Each bundled name becomes &lt;name&gt;.unity3d, a zip with one entry of that name whose text
	/// is its first letter plus " bundle", e.g. A.lua gives "A bundle"; a null versionXml leaves
	/// out version.xml.
	/// </summary>
	static void Store(string versionXml, params string[] bundledLua)
	{
		if (Directory.Exists (autoUpdate))
			Directory.Delete (autoUpdate, true);
		Directory.CreateDirectory (autoUpdate);
		if (versionXml != null)
			File.WriteAllText (Path.Combine (autoUpdate, "version.xml"), versionXml);
		foreach (string lua in bundledLua) {
			using (ZipArchive zip = ZipFile.Open (Path.Combine (autoUpdate, lua + ".unity3d"), ZipArchiveMode.Create))
			using (StreamWriter w = new StreamWriter (zip.CreateEntry (lua).Open ()))
				w.Write (lua.Substring (0, 1) + " bundle");
		}
		// Re-checks the store after rebuilding it, so the manager's choice matches this test's
		// files.
		AssetBundleManager.UseExternalStoreResource ();
	}

	/// <summary>
	/// Resource version 5; B.lua depends on A.lua and C.lua, and C.lua has no entry of its own.
	/// </summary>
	const string versionXml = "<files resourceVersion=\"5\">"
		+ "<file><vistName>A.lua</vistName><bundleName>A.lua.unity3d</bundleName><md5>a1</md5></file>"
		+ "<file><vistName>B.lua</vistName><bundleName>B.lua.unity3d</bundleName><md5>b1</md5><deps><dep>A.lua</dep><dep>C.lua</dep></deps></file>"
		+ "</files>";

	static ServerGateInfo Gate(string json)
	{
		return JsonSerializer.Deserialize<ServerGateInfo> (json, new JsonSerializerOptions { IncludeFields = true });
	}

	[Fact]
	public void PlatformPathsForTheEditor()
	{
		HotUpdateConfig config = HotUpdateConfig.Instance;
		Assert.Equal ("file:///" + data, config.streamingAssetPathUrl);
		Assert.Equal ("file:///" + store, config.externalStorePathUrl);
		Assert.Equal (store, config.externalStorePath);
		Assert.Equal ("https://download.game.example/version_new.json", config.remoteGateConfigUrl);
	}

	[Theory]
	[InlineData (RuntimePlatform.Android, "jar:file://{0}!/assets", "file://{1}")]
	[InlineData (RuntimePlatform.IPhonePlayer, "file:///{0}/Raw", "file:///{1}")]
	public void PlatformPathsForThePlayers(RuntimePlatform platform, string streaming, string external)
	{
		Application.platform = platform;
		try {
			// A new instance rather than Instance, because the singleton already holds the editor
			// paths it was created with.
			HotUpdateConfig config = new HotUpdateConfig ();
			Assert.Equal (string.Format (streaming, data, store), config.streamingAssetPathUrl);
			Assert.Equal (string.Format (external, data, store), config.externalStorePathUrl);
		} finally {
			Application.platform = RuntimePlatform.WindowsEditor;
		}
	}

	[Fact]
	public void StoreChannelIsGooglePlay()
	{
		Assert.Equal (1, HotUpdateConfig.getAppChannel ());
		Assert.True (HotUpdateConfig.isGooglePlayVersion ());
		Assert.False (HotUpdateConfig.isCafeVersion () || HotUpdateConfig.isIOSVersion ());
		Assert.Equal (4, HotUpdateConfig.Instance.engineVersion);
		Assert.Equal ("https://play.google.com/store/apps/details?id=com.example.game", HotUpdateConfig.Instance.producetAppUrl);
		Assert.Equal (HotUpdateConfig.Instance.producetAppUrl, HotUpdateConfig.Instance.producetRateUrl);
	}

	[Fact]
	public void GateConfigReadsTheChannelsSection()
	{
		// Under the Google Play channel only the GooglePlay section counts: it gives 3 and 7, and
		// gateCloseAppflyer 1 reads as true; AppleStore's 9 and 8 are ignored.
		ServerGateInfo info = Gate ("{\"GooglePlay\":{\"resourceVersion\":7,\"minEngineVersion\":3,\"gateCloseAppflyer\":1},"
			+ "\"AppleStore\":{\"resourceVersion\":9,\"minEngineVersion\":8,\"gateCloseAppflyer\":0}}");
		Assert.Equal (3, info.GetMinEngineVersion ());
		Assert.Equal (7, info.GetResourceVersion ());
		Assert.True (info.isGateCloseAppsflyer ());
	}

	[Fact]
	public void GateConfigWithoutTheChannelsSection()
	{
		ServerGateInfo info = Gate ("{\"CafeBazaar\":{\"resourceVersion\":7,\"minEngineVersion\":3,\"gateCloseAppflyer\":1}}");
		// With no GooglePlay section both versions fall back to -1 and the flag to false.
		Assert.Equal (-1, info.GetMinEngineVersion ());
		Assert.Equal (-1, info.GetResourceVersion ());
		Assert.False (info.isGateCloseAppsflyer ());
	}

	[Theory]
	[InlineData (RuntimePlatform.WindowsEditor, "Android")]
	[InlineData (RuntimePlatform.Android, "Android")]
	[InlineData (RuntimePlatform.IPhonePlayer, "iOS")]
	public void DownloadPathByPlatform(RuntimePlatform platform, string folder)
	{
		Application.platform = platform;
		try {
			ServerGateInfo info = Gate ("{\"GooglePlay\":{\"resourceVersion\":7}}");
			// The URL is the download base, the platform folder and the resource version: the
			// editor and Android both use Android, so 7 gives .../Android/7.
			Assert.Equal ("https://download.game.example/" + folder + "/7", HotUpdateConfig.Instance.GetDownLoadPathByServerInfo (info));
		} finally {
			Application.platform = RuntimePlatform.WindowsEditor;
		}
	}

	[Fact]
	public void ManifestMapsLowerCasedNamesWithDeps()
	{
		Manifest manifest = new Manifest ();
		Assert.True (manifest.LoadFromString (versionXml));
		Assert.Equal (5, manifest.version);
		// Keys are the lower-cased vistName; bundleName and deps keep their case, and a file
		// without deps gets null rather than an empty array.
		Assert.Equal (new[] { "a.lua", "b.lua" }, manifest.fileMap.Keys);
		AssetBundleInfo b = manifest.fileMap["b.lua"];
		Assert.Equal ("B.lua.unity3d", b.bundleName);
		Assert.Equal ("b1", b.md5);
		Assert.Equal (new[] { "A.lua", "C.lua" }, b.dependencies);
		Assert.Null (manifest.fileMap["a.lua"].dependencies);
	}

	[Fact]
	public void ExternalStoreUsesPresentBundlesOnly()
	{
		Store (versionXml, "A.lua");
		// The manifest lists both files but only A.lua's bundle exists, so A comes from the bundle
		// and B falls back to streaming assets.
		Assert.Equal ("A bundle", AssetBundleManager.LoadLuaFile ("A.lua"));
		Assert.Equal ("B streaming", AssetBundleManager.LoadLuaFile ("B.lua"));
	}

	[Fact]
	public void ExternalStoreWithoutVersionXmlIsNotUsed()
	{
		Store (null, "A.lua");
		// A bundle without version.xml is ignored and the streaming copy is read.
		Assert.Equal ("A streaming", AssetBundleManager.LoadLuaFile ("A.lua"));
	}

	[Fact]
	public void LuaFileThatExistsNowhereLogsAndGivesEmpty()
	{
		Store (null);
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter ();
		Console.SetOut (log);
		try {
			Assert.Equal ("", AssetBundleManager.LoadLuaFile ("C.lua"));
		} finally {
			Console.SetOut (stdout);
		}
		// The failure is logged with the file's streaming URL.
		Assert.Contains ("=== loadFailed:file:///" + data + "/lua/C.lua", log.ToString ());
	}
}
