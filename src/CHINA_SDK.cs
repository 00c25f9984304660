/// <summary>
/// The pay SDK of the Chinese release (ChinaSDKMgr.SDK_Kind). There are exactly these four, and
/// ChinaSDKMgr always selects one of them: GoodsShopPanel's default branch would grant goods with no
/// payment step. MMPaySDK, the default SDK, is the zero value, so an unset value is the default too.
/// </summary>
public enum CHINA_SDK
{
	MMPaySDK = 0,
	IdongjugerjiSDK = 1,
	YTPaySDK = 2,
	JSPaySDK = 3,
}
