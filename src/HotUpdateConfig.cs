/*
 * Builds platform-specific URLs and store links once, in the constructor, and reports which store
 * channel the build targets. getAppChannel supplies a code mapped to CafeBazaar (10), GooglePlay
 * (1) or the App Store (2); engineVersion, the store links and ServerGateInfo's version lookup all
 * branch on it. GetDownLoadPathByServerInfo joins the gate URL, a platform folder and the server's
 * resource version to form the download location.
 */
using Libs;
using UnityEngine;

namespace HotUpdate
{
    public class HotUpdateConfig : Singleton<HotUpdateConfig>
    {
        //android是为了区分GooglePlay
        public const int androidResourceVersion = 18;//resourceVersion,//2.0.9 initial
        //ios
        public const int iOSResourceVersion = 1;

        //loading validation resource version
        public const int channelCafeBazaarEngineVersion =   1;//cafebazaar 1.0.0
        //ios engine-----appstore should be the same even new one 2.0.1,and use hot update.
        public const int channelAppstoreEngineVersion =1;
        //跟谷歌相关的channel统一都用googleplay，自动发布
        //loading validation resource version
        public const int channelGooglePlayEngineVersion =              4;//1.0.0

        //v1.1.00  googleplay      
        public const int androidVersionCode										=	12;
		public const string androidVersionName									=	"1.1.0";

        //v1.0.0
        public const int iOSBuildNumber = 1;
        public const string iOSVersionName = "1.0.0";

        /// <summary>
        /// Base for both the gate config file and every download path built in
        /// GetDownLoadPathByServerInfo.
        /// </summary>
        public const string remoteGateUrl = "https://download.game.example";
        public const string versionConfigFileName = "version.xml";
        public const string ABExtention = ".unity3d";

        public readonly string remoteGateConfigUrl;
        //StreamingAssets地址
        public readonly string streamingAssetPathUrl;
        //persistenceDataPath地址
        public readonly string externalStorePathUrl;
        public readonly string producetAppUrl;
        public readonly string producetRateUrl;

        //persistenceDataPath地址
        public readonly string externalStorePath;

		public HotUpdateConfig()
        {
            remoteGateConfigUrl = remoteGateUrl + "/version_new.json";

            // externalStorePath is a plain filesystem path for Directory calls, while
            // externalStorePathUrl adds a scheme so WWW can read it.
            externalStorePath = Application.persistentDataPath ;

            //根据不同平台的StreamingAssets适配
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {

                // On any platform outside these three branches, both URL fields stay null.
                streamingAssetPathUrl = "file:///" + Application.streamingAssetsPath;

                externalStorePathUrl = "file:///" + Application.persistentDataPath;

            }
            else if(Application.platform == RuntimePlatform.Android)
            {
                // On Android the StreamingAssets are stored inside the APK at
                // Application.dataPath, so they are addressed with a jar URL into its assets
                // folder.
                streamingAssetPathUrl = "jar:file://" + Application.dataPath + "!/assets";

                externalStorePathUrl =  "file://" + Application.persistentDataPath;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                //PC上执行要加/
                streamingAssetPathUrl = "file:///" + Application.dataPath + "/Raw";
                externalStorePathUrl = "file:///" + Application.persistentDataPath;
            }

            //cintains too many country stores,so use cafebazaar as the main store,it is similar to google avoiding two gate config
            if (isCafeVersion()) {
				producetAppUrl = "https://cafebazaar.ir/app/com.example.game/";
				producetRateUrl = producetAppUrl;//then it also works as rate for them
            }
            else if (isGooglePlayVersion())
            {
				producetAppUrl = "https://play.google.com/store/apps/details?id=com.example.game";
				producetRateUrl = producetAppUrl;//then it also works as rate for them
			}
            else if (isIOSVersion()){
					// Only the iOS branch uses a separate review link; every other branch reuses
					// the app page as the rate link.
					producetAppUrl =   "itms-apps://itunes.apple.com/app/idAPPLE_APP_ID";
					producetRateUrl =  "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&id=APPLE_APP_ID";
			}
            else {//default use GooglePlay
				// Reached when no channel matches; it repeats the GooglePlay links.
				producetAppUrl = "https://play.google.com/store/apps/details?id=com.example.game";
				producetRateUrl = producetAppUrl;//then it also works as rate for them
			}
        }

        //Store define
		public static int getAppChannel()
        {
            // Fixed at 1, so isGooglePlayVersion is the only channel test that returns true.
            return 1;
		}

        //热更新兼容版本 ios -ANDROID MIS MATCH
        public int engineVersion
        {
            get
            {
                // Checks run CafeBazaar, iOS, then GooglePlay; with channel 1 the result is
                // channelGooglePlayEngineVersion, 4, and -1 means no channel matched.
                if (isCafeVersion())
                    return channelCafeBazaarEngineVersion;
                if (isIOSVersion())
                    return channelAppstoreEngineVersion;
                if(isGooglePlayVersion())
                    return channelGooglePlayEngineVersion;
                return -1;
            }
        }

        //Devitaion define
        public static bool isCafeVersion(){
			return getAppChannel() == 10;
		}

        public static bool isGooglePlayVersion()
        {
            return getAppChannel() == 1;
        }

        public static bool isIOSVersion()
        {
            return getAppChannel() == 2;
        }

        //从服务器获取下载地址
        public string GetDownLoadPathByServerInfo(ServerGateInfo info)
        {
            var downloadUrl = string.Empty;

            // Windows, Android and the macOS editor use the Android folder; iPhone and macOS
            // player use iOS; any other platform gets an empty string.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // Example: resourceVersion 18 gives remoteGateUrl + "/Android/18"; with no version
                // info for the channel, the path ends in "/Android/-1".
                downloadUrl = remoteGateUrl + "/Android/" + info.GetResourceVersion();
            }
            else if(Application.platform == RuntimePlatform.Android)
            {
                downloadUrl = remoteGateUrl + "/Android/" + info.GetResourceVersion();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                downloadUrl = remoteGateUrl + "/iOS/" + info.GetResourceVersion();
            }
            else if (Application.platform == RuntimePlatform.OSXEditor)
            {
                downloadUrl = remoteGateUrl + "/Android/" + info.GetResourceVersion();
            }

            return downloadUrl;
        }
    }
}
