using UnityEngine;
using System.Text;
using System.Collections;

/// <summary>
/// Drives the Idongjugerji service's purchase flow (Java class
/// com.tom.dizzyrun.IdongjugerjiSDKUnity) and reports results through events. Start-up goes
/// InitApp, then OnInitAppResult: COMPLETE when the service is ready, CLOSE when not. A purchase
/// goes Pay, then OnPayResult: COMPLETE means the service reported the order paid, CANCEL that the
/// player cancelled it, CLOSE that it ended unpaid.
/// </summary>
public class IdongjugerjiSDK : DispatcherObject
{
	public static IdongjugerjiSDK Instance = null;

	private const string RESULT_CODE_SUCCESS = "1";
	private const string RESULT_CODE_CANCEL = "3";

	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject curActivity;
	private AndroidJavaClass IdongClass;

	private string m_payCode = string.Empty;
	private string m_orderReqTime = string.Empty;

	void Start ()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);

		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		IdongClass = new AndroidJavaClass("com.tom.dizzyrun.IdongjugerjiSDKUnity");
		curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		InitApp();
	}

	public void InitApp()
	{
		// Each native call is posted to the Android UI thread; its result comes back later through
		// OnInitAppResult.
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx Idongjugerji InitApp");
			IdongClass.CallStatic("InitApp", curActivity);
		});
	}

	/// <summary>
	/// The pay code is the 3-digit item index (index 7 gives "007"). The server data string is "I"
	/// + account seq + "D" + request time (HHmmss), so the operator's notice can be matched to the
	/// account.
	/// </summary>
	public void Pay(int _index)
	{
		m_payCode = string.Format("{0:000}", _index);
		m_orderReqTime = System.DateTime.Now.ToString("HHmmss");

		StringBuilder sb = new StringBuilder();
		sb.Append("I");
		sb.Append(UserDataManager.Instance.GetAccountSeq());
		sb.Append("D");
		sb.Append(m_orderReqTime);
		string serverData = sb.ToString();
		string payCode = m_payCode;

		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx Idongjugerji Pay " + payCode + " " + serverData);
			IdongClass.CallStatic("Pay", curActivity, payCode, serverData);
		});
	}

	/// <summary>
	/// The result is the code alone: "1" is ready; anything else closes.
	/// </summary>
	private void OnInitAppResult(string result)
	{
		Debug.Log("xxx Idongjugerji OnInitAppResult = " + result);
		if (result.Trim() == RESULT_CODE_SUCCESS)
			DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
		else
			DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
	}

	/// <summary>
	/// The result has the form resultCode|payCode|orderID|msg; missing trailing fields stay empty.
	/// Code "1" is paid, "3" cancelled by the player, anything else unpaid.
	/// </summary>
	private void OnPayResult(string result)
	{
		Debug.Log("xxx Idongjugerji OnPayResult = " + result);
		string[] strSplit = result.Split('|');
		string resultCode = strSplit.Length >= 1 ? strSplit[0].Trim() : string.Empty;

		switch (resultCode)
		{
		case RESULT_CODE_SUCCESS:
			DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
			break;
		case RESULT_CODE_CANCEL:
			DispatchEvent(new BaseEvent(BaseEvent.CANCEL, gameObject));
			break;
		default:
			DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
			break;
		}
	}
}
