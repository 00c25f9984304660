using UnityEngine;

/// <summary>
/// The JSPay service's wrapper (Java class com.tom.dizzyrun.JSPaySDKUnity; see JavaPaySDK).
/// </summary>
public class JSPaySDK : JavaPaySDK
{
	public static JSPaySDK Instance = null;

	void Start ()
	{
		Instance = this;
		startSDK("JSPay");
	}

	/// <summary>
	/// The service takes the item ID and its cash price; the server data starts with "J".
	/// </summary>
	public void Pay(int _itemID, int _costCash)
	{
		pay("J", _itemID.ToString(), _costCash);
	}
}
