/*
 * Holds the gate's per-store version data and returns the entry matching the build's channel. Each
 * getter falls back to -1 or false when no channel matches or that store's entry is null.
 */
using System;

namespace HotUpdate
{
    [Serializable]
	public class ServerGateInfo
	{
		
		public int maintenanceTimeStamp;

		//新增说明通过server config动态控制appstore或者googleplay开关
		public ServerVersionInfo GooglePlay;
		public ServerVersionInfo CafeBazaar;
		public ServerVersionInfo AppleStore;

		public int GetMinEngineVersion()
		{
			var info=getVersionInfo();
			if(info!=null)
				return info.minEngineVersion;
			return -1;
		}
		
		public int GetResourceVersion()
		{
			var info=getVersionInfo();
			if(info!=null)
				return info.resourceVersion;
			return -1;
		}


		//兼容gate旧包
		public bool isGateCloseAppsflyer()
		{
			var info=getVersionInfo();
			// Any positive gateCloseAppflyer counts as true; zero or negative is false.
			if(info!=null)
				return info.gateCloseAppflyer>0;
			return false;
		}
		/// <summary>
		/// Same order as engineVersion: CafeBazaar, App Store, then GooglePlay.
		/// </summary>
		private ServerVersionInfo getVersionInfo()
		{
			if(HotUpdateConfig.isCafeVersion())
				return CafeBazaar;
					
			if(HotUpdateConfig.isIOSVersion())
				return AppleStore;
			
			if(HotUpdateConfig.isGooglePlayVersion())
				return GooglePlay;
			
			return null;
		}
	}
}
