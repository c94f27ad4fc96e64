/*
 * Per-store resource version, minimum engine version and gate flag; ServerGateInfo holds one per
 * store.
 */
using System;

namespace HotUpdate
{
    [Serializable]
	public class ServerVersionInfo
    {
		public int resourceVersion;
		public int minEngineVersion;
		public int gateCloseAppflyer;//兼容gate旧包
	}
}
