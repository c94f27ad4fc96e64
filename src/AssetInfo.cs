/*
 * Names one asset within a bundle; the two-argument constructor leaves assetPath null.
 */
using Libs;

namespace HotUpdate
{
	public class AssetInfo
	{
		//bundle名称
		public string bundleName;
		//asset名称
		public string assetName;
		//asset路径
		public string assetPath;

		public AssetInfo(string assetPath,string bundleName, string assetName)
		{
			this.assetPath = assetPath;
			this.bundleName = bundleName;
			this.assetName = assetName;
		}

		public AssetInfo(string bundleName, string assetName)
		{
			
			this.bundleName = bundleName;
			this.assetName = assetName;
		}
	}
}
