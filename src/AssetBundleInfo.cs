/*
 * One manifest entry, keyed by its lowercased vistName; valid is set only when AssetBundleManager
 * finds the entry's bundle file on disk.
 */
using Libs;
using System.Collections.Generic;

namespace HotUpdate
{
	public class AssetBundleInfo
	{
		//path+file url
		public string vistName;

		//bundle file
		public string bundleName;

		//file md5
		public string md5;

		//marked
		public bool valid;

		//依赖项
		public List<string> dependencies;

		public AssetBundleInfo()
		{
		}

		public void AddDependence(string dep)
		{
			// The list is created on the first dependency, so entries without deps keep
			// dependencies as null.
			if (dependencies == null) {
				dependencies = new List<string> ();
			}
			dependencies.Add (dep);
		}
	}
}
