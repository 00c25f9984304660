using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// What the JSPay and Idongjugerji wrappers share. Each drives its service's Java class
/// (com.tom.dizzyrun.&lt;name&gt;Unity) and reports results through events. Start-up goes InitApp,
/// then OnInitAppResult: COMPLETE when the service is ready, CLOSE when not. A purchase goes Pay,
/// then OnPayResult: CANCEL means the player cancelled it, CLOSE that it ended unpaid. A paid
/// result goes to the server, as MMPaySDK's does (tSetSDKCallBack_&lt;name&gt;), then the order is
/// checked (tGetCheckOrder_&lt;name&gt;): COMPLETE once the server confirms it paid, else CLOSE.
/// </summary>
public class JavaPaySDK : DispatcherObject
{
	private const string RESULT_CODE_SUCCESS = "1";
	private const string RESULT_CODE_CANCEL = "3";

	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject curActivity;
	private AndroidJavaClass sdkClass;

	// The service's name, in the log and the server packets' names.
	private string m_name;
	// The order ID of the paid result, checked with the server.
	private string m_orderID;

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
			m_orderID = strSplit.Length >= 3 ? strSplit[2].Trim() : string.Empty;
			sendToServer("tSetSDKCallBack_", MMWebVariables.KEY_RESULT, result, onCompleteTransferSDKCallBack);
			break;
		case RESULT_CODE_CANCEL:
			DispatchEvent(new BaseEvent(BaseEvent.CANCEL, gameObject));
			break;
		default:
			DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
			break;
		}
	}

	private void sendToServer(string _header, string _key, string _value, EventListener _onComplete)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			return;
		}

		Dictionary<string, string> packet = new Dictionary<string, string>();
		packet.Add(MMWebVariables.KEY_HEADER, _header + m_name);
		packet.Add(MMWebVariables.KEY_CERTKEY, UserDataManager.Instance.GetCertificationKey());
		packet.Add(MMWebVariables.KEY_ACCSEQ, UserDataManager.Instance.GetAccountSeq());
		packet.Add(_key, _value);
		WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.AddEventListener(WebManager.COMPLETE, _onComplete);
		WebManager.Instance.SendToWeb(packet);
	}

	private void onCompleteTransferSDKCallBack(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(WebManager.COMPLETE, onCompleteTransferSDKCallBack);
		sendToServer("tGetCheckOrder_", MMWebVariables.KEY_ORDERID, m_orderID, onCompleteCheckOrder);
	}

	/// <summary>
	/// The server's error 0 confirms the order paid; anything else closes the purchase.
	/// </summary>
	private void onCompleteCheckOrder(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(WebManager.COMPLETE, onCompleteCheckOrder);
		Hashtable data = WebManager.Instance.GetHashtableResultData();
		bool paid = data != null && WebResultFactory.GetErrorCode(data, "tGetCheckOrder_" + m_name) == 0;
		DispatchEvent(new BaseEvent(paid ? BaseEvent.COMPLETE : BaseEvent.CLOSE, gameObject));
	}

	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveAllEventListener();
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
}
