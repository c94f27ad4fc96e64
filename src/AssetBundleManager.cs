using Libs;
using UnityEngine;
using System.IO;
using XLua;

namespace HotUpdate
{
	[LuaCallCSharp(GenFlag.No)]
	public static class AssetBundleManager{

		//is useExternal
		static bool m_useExternalStore = false;

		static Manifest manifest;

		//check and load version update
		public static void UseExternalStoreResource()
		{
			// Reset first so a failed read leaves LoadLuaFile on the StreamingAssets path.
			m_useExternalStore = false;  //every invoke default not use external

			//read version.xml from external path
			string url = HotUpdateConfig.Instance.externalStorePathUrl + "/autoUpdate/version.xml";
			// The empty loop below blocks the calling thread until the request finishes.
			WWW requestVersion = new WWW(url);
			//wait until completed
			while(!requestVersion.isDone)
			{
			}

			if(string.IsNullOrEmpty(requestVersion.error))
			{
				m_useExternalStore = true;

				manifest = new Manifest();
				manifest.LoadFromString(requestVersion.text);
			}else{
				m_useExternalStore = false;
				requestVersion.Dispose();
				return;
			}

			//release 
			requestVersion.Dispose();

			// mark the .unity3d bundles found in the external store as valid
			string[] files = Directory.GetFiles(HotUpdateConfig.Instance.externalStorePath + "/autoUpdate", "*.unity3d");

			// Entries start invalid; only those whose bundle file exists in autoUpdate become
			// valid, and files with no manifest key are ignored.
			for (int i = 0; i < files.Length; i++)
			{
				string abFileId = AssetBundleHotUpdateManager.Instance.GetABFileId(files[i]);
				AssetBundleInfo abi = null;
				manifest.fileMap.TryGetValue (abFileId, out abi);

				if (abi != null) {
					abi.valid = true;
				}
			}
		}

		public static string LoadLuaFile(string fileName)
		{
			string url = string.Empty;
			string result = string.Empty;
			bool isfromAB=false;
			if(!m_useExternalStore)
			{
				url = HotUpdateConfig.Instance.streamingAssetPathUrl + "/lua/" + fileName;
			}else{
				AssetBundleInfo abi = null;
				// Manifest keys are lowercased during parsing, so the lookup lowercases too; a
				// missing or invalid entry falls back to StreamingAssets.
				manifest.fileMap.TryGetValue (fileName.ToLower(), out abi);
				if (abi != null && abi.valid)
				{
					url = HotUpdateConfig.Instance.externalStorePathUrl + "/autoUpdate/" + abi.bundleName;
					Debug.Log ("==== USE AB:" + abi.bundleName);
					isfromAB = true;
				}
				else
				{
					//常规回退只考虑使用游戏包5.0与工具导出的老方式
					url = HotUpdateConfig.Instance.streamingAssetPathUrl + "/lua/" + fileName;
				}
			}
			WWW request = new WWW(url);
			while(!request.isDone)
			{
			}
			if(string.IsNullOrEmpty(request.error))
			{
				if (isfromAB)
				{
					// The asset is looked up by the original file name, not the lowercased key.
					AssetBundle luafileContainAB = AssetBundle.LoadFromMemory (request.bytes);
					TextAsset ta = luafileContainAB.LoadAsset<TextAsset> (fileName);
					// Unload(false) keeps the loaded TextAsset alive, so ta.text can still be read
					// afterwards.
					luafileContainAB.Unload(false);
					result = ta.text;
				}
				else
				{
					result = request.text;
				}
			}
			else
			{
				Debug.Log("=== loadFailed:"+url);
			}
			//释放WWW
			request.Dispose();
			// On a failed request the result stays an empty string.
			return result;
		}
	}
}
