/*
 * Parses the version XML into a resource version and a map from lowercased vistName to
 * AssetBundleInfo. The files root holds one element per bundle with vistName, bundleName, md5 and
 * optional deps children.
 */
using Libs;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

namespace HotUpdate
{
	public class Manifest
	{
		//version ->xml version
		public int version = -1;

		//fileName -< AssetBundleInfo
		public Dictionary<string, AssetBundleInfo> fileMap = new Dictionary<string, AssetBundleInfo>();

		public bool loadSuccess = false;

		public bool LoadFromString(string str)
		{
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.LoadXml (str);

			//读取
			XmlNode rootNode = xmlDoc.SelectSingleNode ("files");
			// A missing root or attribute, or a non-integer value, throws here, leaving version
			// and loadSuccess unchanged.
			version = int.Parse(rootNode.Attributes.GetNamedItem ("resourceVersion").InnerText);
			XmlNodeList assetsNodeList = rootNode.ChildNodes;
	
			//生成映射表
			foreach (XmlElement node in assetsNodeList) {
				AssetBundleInfo item = new AssetBundleInfo ();
				var  vistName = node.SelectSingleNode("vistName").InnerText.ToLower();
				item.vistName = vistName;

				item.bundleName = node.SelectSingleNode("bundleName").InnerText;
				item.md5 = node.SelectSingleNode("md5").InnerText;

				//生成依赖表
				XmlNode depsNode = node.SelectSingleNode("deps");
				if (depsNode != null) {
					XmlNodeList depsList = depsNode.ChildNodes;
					foreach (XmlElement dep in depsList) {
						item.AddDependence (dep.InnerText);
					}
				}

				// Add throws on a repeated vistName after lowercasing, such as "A.lua" and
				// "a.lua".
				fileMap.Add (vistName, item);
			}



			// Reached only when parsing finished; every failure throws rather than returning
			// false.
			loadSuccess = true;
			return true;
		}
	}
}
