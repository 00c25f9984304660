using UnityEngine;
using System.Text;

/// <summary>
/// What the JSPay and Idongjugerji wrappers share. Each drives its service's Java class
/// (com.tom.dizzyrun.&lt;name&gt;Unity) and reports results through events. Start-up goes InitApp,
/// then OnInitAppResult: COMPLETE when the service is ready, CLOSE when not. A purchase goes Pay,
/// then OnPayResult: COMPLETE means the service reported the order paid, CANCEL that the player
/// cancelled it, CLOSE that it ended unpaid.
/// </summary>
public class JavaPaySDK : DispatcherObject
{
	private const string RESULT_CODE_SUCCESS = "1";
	private const string RESULT_CODE_CANCEL = "3";

	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject curActivity;
	private AndroidJavaClass sdkClass;

	// The service's name, in the log.
	private string m_name;

	protected void startSDK(string _name)
	{
		m_name = _name;
		DontDestroyOnLoad(gameObject);

		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		sdkClass = new AndroidJavaClass("com.tom.dizzyrun." + _name + "SDKUnity");
		curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		InitApp();
	}

	public void InitApp()
	{
		// Each native call is posted to the Android UI thread; its result comes back later through
		// OnInitAppResult.
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx " + m_name + " InitApp");
			sdkClass.CallStatic("InitApp", curActivity);
		});
	}

	/// <summary>
	/// The server data string is the service's letter + account seq + "D" + request time (HHmmss),
	/// the same shape as the MM service's, so the operator's notice can be matched to the account.
	/// The Java Pay call takes the activity, the given arguments and the server data.
	/// </summary>
	protected void pay(string _letter, params object[] _args)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append(_letter);
		sb.Append(UserDataManager.Instance.GetAccountSeq());
		sb.Append("D");
		sb.Append(System.DateTime.Now.ToString("HHmmss"));
		string serverData = sb.ToString();

		object[] callArgs = new object[_args.Length + 2];
		callArgs[0] = curActivity;
		_args.CopyTo(callArgs, 1);
		callArgs[callArgs.Length - 1] = serverData;

		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx " + m_name + " Pay " + string.Join(" ", _args) + " " + serverData);
			sdkClass.CallStatic("Pay", callArgs);
		});
	}

	/// <summary>
	/// The result is the code alone: "1" is ready; anything else closes.
	/// </summary>
	private void OnInitAppResult(string result)
	{
		Debug.Log("xxx " + m_name + " OnInitAppResult = " + result);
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
		Debug.Log("xxx " + m_name + " OnPayResult = " + result);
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
