/*
 * Runs a second billing service through a native Android class and the game server, covering both
 * login and purchase. Start calls InitApp, which posts the native init followed by four device
 * queries (IP, MAC, IMEI, IMSI) whose answers come back through the ...Result methods and are
 * cached. A successful init leads to Login, then GetToken; the token goes to the server, whose
 * reply stores the user ID and dispatches COMPLETE. Pay asks the server for a pre-order (seq and
 * order number), hands it to the native Bill, forwards the bill result to the server, then polls
 * the order status every 2 s for about 30 s at most, ending in COMPLETE, CANCEL or CLOSE. The
 * pre-order sends the cached user ID and device values, so any that have not arrived yet are sent
 * as empty strings.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Form-field names for the server packets; the constructor throws, so only the constants are used.
/// </summary>
class YTWebVariables
{
  public const string KEY_HEADER = "header";
  public const string KEY_CLIENTID = "clientid";
  public const string KEY_CLIENTKEY = "clientkey";
  public const string KEY_CERTKEY = "certkey";
  public const string KEY_TOKEN = "accesstoken";
  public const string KEY_ITEMID = "itemid";
  public const string KEY_ACCSEQ = "accseq";
  public const string KEY_USER_ID = "userid";
  public const string KEY_SEQ = "seq";
  public const string KEY_ORDER_NUMBER = "ordernum";
  public const string KEY_RESULT = "result";

  public YTWebVariables()
  {
    throw new UnityException("Static");
  }
}

public class YTPaySDK : DispatcherObject
{
	public static YTPaySDK Instance = null;
	
	public const string PACKET_AUTH                    = "tGetUnicomAuth";
	public const string PACKET_PREORDER                = "tGetPreOrderNumber_Uni";
	public const string PACKET_CHECK_VALID_ORDER       = "tGetCheckCurrentOrder_Uni";
	public const string PACKET_SET_SDK_CALLBACK        = "tSetSDKCallBack_Uni";
  /// <summary>
  /// Values of the server's "error" field in the order check: -1 means still pending and 0 means
  /// confirmed.
  /// </summary>
  private const string RESULT_CODE_WAIT               = "-1";
  private const string RESULT_CODE_SUCCESS            = "0";
  /// <summary>
  /// Set locally when the 30 s polling window runs out, so GetResultCode can report the timeout.
  /// </summary>
  private const string RESULT_CODE_UNKNOWN            = "-99";

	private const string APPID = "YOUR_YT_APP_ID";
	private const string APPKEY = "YOUR_YT_APP_KEY";

	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject curActivity;
	private AndroidJavaClass YTClass;
	
	/// <summary>
	/// Digits only: each IPv4 part is padded to three digits by IPResult.
	/// </summary>
	private string m_ipAddress = string.Empty;
	private string m_macAddress = string.Empty;
	private string m_imei = string.Empty;
	private string m_imsi = string.Empty;
	/// <summary>
	/// Filled from the auth reply in onCompleteValidAuth and sent with each pre-order as "puacc".
	/// </summary>
	private string m_userIDForYT = string.Empty;
	/// <summary>
	/// Index from the last Pay, reused after the pre-order reply to build the native bill code.
	/// </summary>
	private int m_itemIndex = 0;
	/// <summary>
	/// Total frame time spent polling; onCompleteOrderCheck gives up once it passes 30 s. It grows
	/// only inside callEverySecond.
	/// </summary>
	private float m_origin_time = 0f;
	private float m_flow_time = 0f;

	/// <summary>
	/// Set from the pre-order reply and sent back in both the SDK callback and every order check.
	/// </summary>
	private string m_orderSeq = null;
  private string m_orderNum = null;
  /// <summary>
  /// Changes meaning as a purchase moves on: first the raw bill string, then the parsed flag as
  /// text, then the server's error code, or -99 on timeout.
  /// </summary>
  private string m_resultCode = null;
	
	void Start ()
	{ 
		Instance = this;
		DontDestroyOnLoad(gameObject);
		
    Debug.Log("xxx beforeApp");
    
    unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    YTClass     = new AndroidJavaClass("com.tom.dizzyrun.YTPayUnitySDK");
    curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    
    InitApp(APPID, APPKEY);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Forwards pause and resume to the native class on the UI thread; the delegate captures
		// pauseStatus for the call.
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx Application " + (pauseStatus ? "Pause" : "Resume"));
			YTClass.CallStatic("OnApplicationPause", curActivity, pauseStatus);
		});
	}

	public void InitApp(string id, string key)
	{
		// Posted to the UI thread ahead of the four device queries, so the native init is queued
		// first; every reply arrives later through its callback.
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx InitApp");
			YTClass.CallStatic("InitApp", curActivity, APPID, APPKEY);
		});
		
		receiveIPAddress();
		receiveMacAddress();
		receiveIMEI();
		receiveIMSI();
	}

	private void receiveIPAddress()
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx GetIPAddress");
			YTClass.CallStatic("GetIPAddress");
		});
	}
	
	private void receiveMacAddress()
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx GetMacAddress");
			YTClass.CallStatic("GetMacAddress", curActivity);
		});
	}
	private void receiveIMSI() 
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx GetIMSI");
			YTClass.CallStatic("GetIMSI", curActivity);
		});
	}
	private void receiveIMEI()
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx GetIMEI");
			YTClass.CallStatic("GetIMEI", curActivity);
		});
	}

	private void Login()
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx Login");
			YTClass.CallStatic("Login", curActivity);
		});
	}
	
	public void Logout()
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx Logout");
			YTClass.CallStatic("Logout", curActivity);
		});
	}
	
	private void GetToken()
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx GetToken");
			YTClass.CallStatic("GetToken");
		});
	}

	private void processBill(string number, string monthtype, string id)
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx Bill");
			YTClass.CallStatic("Bill", curActivity, number, monthtype, id);
		});
	}

	public void OnInitAppResult(string result)
	{
		Debug.Log("xxx OnInitAppResult : " + result);
		int errorCode = -1;
		// Expects a reply like "x.N": N of 0 leads to Login. A missing dot, a non-numeric N or any
		// other value leaves errorCode at -1 or non-zero and dispatches CLOSE. Example: "init.0"
		// logs in; "init.3" closes.
		if( result.Contains(".") && result.Split('.').Length >= 2 && result.Split('.')[1].IsNumeric() )
			errorCode = int.Parse(result.Split('.')[1]);
		
		switch(errorCode)
		{
		case 0:
			Login();
			break;
		default:
			DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
			break;
		}
	}
	
	public void IPResult(string str)
	{
		string[] strSplit = str.Split('.');
		StringBuilder sb = new StringBuilder();
		
		for( int i = 0; i < strSplit.Length; i++ )
		{
			sb.Append(string.Format("{0:000}", int.Parse(strSplit[i])));
		}
		
		m_ipAddress = sb.ToString();
		Debug.Log("xxx ipaddress = " + m_ipAddress);
	}
	
	private void MacResult(string str)
	{
		// Example: "aa:bb:cc:dd:ee:ff" becomes "aabbccddeeff".
		m_macAddress = str.Replace(":", string.Empty);
		Debug.Log("xxx macaddress = " + m_macAddress);
	}
	
	public void IMSIResult(string str)
	{
		m_imsi = str;
		Debug.Log("xxx IMSIResult = " + m_imsi);
	}
	
	public void IMEIResult(string str)
	{
		m_imei = str;
		Debug.Log("xxx IMEIResult = " + m_imei);
	}
	
	private void OnLoginResult(string result)
	{
		Debug.Log("xxx OnLoginResult : " + result);
		// The login result is not inspected; a token request always follows.
		GetToken();
	}

	private void OnLogoutResult(string result)
	{
		Debug.Log("xxx OnLogoutResult : " + result);
		// Only replies containing '|' act: a leading 0 dispatches CLOSE, while any other or
		// non-numeric first field dispatches CANCEL. Without '|' nothing is dispatched.
		if(result.Contains("|"))
		{
			string[] strSplit = result.Split('|');
			int flag = -1;
			if(strSplit[0].IsNumeric()) flag = int.Parse(strSplit[0]);
			switch(flag)
			{
			case 0: DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject)); break;
			default: DispatchEvent(new BaseEvent(BaseEvent.CANCEL, gameObject)); break;
			}
		}
	}
	
	private void OnGetTokenResult(string result)
	{
		Debug.Log("xxx OnGetTokenResult");
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
			WebManager.Instance.AddEventListener(BaseEvent.COMPLETE, onCompleteValidAuth);
			// The raw token string goes to the server along with the app ID and key; the reply is
			// handled by onCompleteValidAuth.
			WebManager.Instance.SendToWeb_YT(createLoginSendToServer(APPID, APPKEY, result), PACKET_AUTH);
		}
		else
		{
			LoginGUIManager.Instance.PopupPanelManager.OpenDiscardNetworkPanel();
		}
	}

	public void OnBillResult(string result)
	{
		Debug.Log("xxx BillResult" + result);
		// Kept raw for onCompleteTransferSDKCallBack and sent as-is with the seq and order number
		// from the pre-order reply.
		m_resultCode = result;
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
      WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
      WebManager.Instance.AddEventListener(BaseEvent.COMPLETE, onCompleteTransferSDKCallBack);
			WebManager.Instance.SendToWeb_YT(createSDKCallBack(UserDataManager.Instance.GetCertificationKey(), 
			                                                UserDataManager.Instance.GetAccountSeq(),
			                                                m_orderSeq,
			                                                m_orderNum,
			                                                m_resultCode),
			                              PACKET_SET_SDK_CALLBACK);
		}
		else
		{
			LoginGUIManager.Instance.PopupPanelManager.OpenDiscardNetworkPanel();
		}
	}

  public void onCompleteTransferSDKCallBack( BaseEvent _event )
  {
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(BaseEvent.COMPLETE, onCompleteTransferSDKCallBack);
    
    // Fields are read as payCode|flag|flag2|msg; a missing or non-numeric flag stays -1 and flag2
    // stays -2. Example: "005|1|0|ok" gives flag 1 and starts the order check, while "005|3|0|x"
    // dispatches CANCEL.
    string[] strSplit = m_resultCode.Split('|');
    string payCode = string.Empty;
    int flag = -1;
		int flag2 = -2;
    string msg = string.Empty;
    if( strSplit.Length >= 1 && strSplit[0] != null )
      payCode = strSplit[0];
    if( strSplit.Length >= 2 && strSplit[1].IsNumeric() )
      flag = int.Parse(strSplit[1]);
    if( strSplit.Length >= 3 && strSplit[2].IsNumeric() )
			flag2 = int.Parse(strSplit[2]);
    if( strSplit.Length >= 4 && strSplit[3] != null )
      msg = strSplit[3];
    
    Debug.Log("xxx paycode(" + payCode + ") flag(" + flag.ToString() + ") flag2(" + flag2.ToString() + ") msg(" + msg + ")");
    // Both timers restart so the 30 s window begins with this order's first check.
    m_origin_time = 0.0f;
    m_flow_time = 0.0f;
		
		// From here GetResultCode returns the flag as text, such as "1" or "3".
		m_resultCode = flag.ToString();
		
		switch(flag)
		{
  		case 1: // success
    		checkValidOrder();
    		break;
  		case 3:
    		DispatchEvent(new BaseEvent(BaseEvent.CANCEL, gameObject));
    		break;
  		default:
    		DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
    		break;
		}
  }

	public string GetIP() { return m_ipAddress; }
	public string GetMac() { return m_macAddress; }
	public string GetIMEI() { return m_imei; }
	public string GetIMSI() { return m_imsi; }
	public string GetAppID() { return APPID; }
	public string GetUserId() { return m_userIDForYT; }
	public string GetResultCode() { return m_resultCode; }
	
	public void Pay(int _itemIndex)
	{
		m_itemIndex = _itemIndex;
		
    // The item ID is the app ID followed by the index padded to three digits: index 5 gives APPID
    // + "005".
    StringBuilder sb = new StringBuilder();
    sb.Append(APPID);
    sb.Append(string.Format("{0:000}", m_itemIndex));
    
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
      WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
      WebManager.Instance.AddEventListener(BaseEvent.COMPLETE, onCompleteValidReceipt);
			// The pre-order reply goes to onCompleteValidReceipt, which stores seq and order
			// number before billing.
			WebManager.Instance.SendToWeb_YT(createPreOrderSendToServer(UserDataManager.Instance.GetCertificationKey(), 
			                                                         UserDataManager.Instance.GetAccountSeq(), 
			                                                         sb.ToString(), 
			                                                         m_userIDForYT, 
			                                                         m_macAddress, 
			                                                         m_ipAddress, 
			                                                         m_imei,
			                                                         m_imsi),
			                              PACKET_PREORDER);
		}
		else
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}

	/// <summary>
	/// Asks the server for the status of m_orderSeq/m_orderNum; the reply goes to
	/// onCompleteOrderCheck, and callEverySecond calls this again while the status is pending.
	/// </summary>
	private void checkValidOrder()
	{
    Debug.Log("xxx OrderCheck");
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
			WebManager.Instance.AddEventListener(BaseEvent.COMPLETE, onCompleteOrderCheck);
			WebManager.Instance.SendToWeb_YT(createOrderCheck(UserDataManager.Instance.GetCertificationKey(),
                            							    UserDataManager.Instance.GetAccountSeq(),
																				m_orderSeq,
																				m_orderNum),
			                              PACKET_CHECK_VALID_ORDER);
		}
		else
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}
	
	private void onCompleteValidReceipt(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(BaseEvent.COMPLETE, onCompleteValidReceipt);
    
		Hashtable remoteData = WebManager.Instance.GetHashtableResultData();
		// The reply table maps the header to an ArrayList whose first element holds seq and
		// ordernum.
		Hashtable resultData = (remoteData[PACKET_PREORDER] as ArrayList)[0] as Hashtable;
    m_orderSeq = resultData[YTWebVariables.KEY_SEQ].ToString();
    m_orderNum = resultData[YTWebVariables.KEY_ORDER_NUMBER].ToString();
    
    Debug.Log("xxx onCompleteValidReceipt = " + resultData.toJson() + " || " + m_itemIndex);
		// The native bill code is only the padded index ("005" for index 5) with month type "0"
		// and the server's order number.
		processBill(m_itemIndex.ToString("000"), "0", m_orderNum);
	}
  
  private void onCompleteOrderCheck(BaseEvent _event)
  {
    Debug.Log("xxx onCompleteOrderCheck");
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(BaseEvent.COMPLETE, onCompleteOrderCheck);

		Hashtable remoteData = WebManager.Instance.GetHashtableResultData();
		Hashtable resultData = (remoteData[PACKET_CHECK_VALID_ORDER] as ArrayList)[0] as Hashtable;

    Debug.Log(resultData.toJson());
    // The server's error code is kept so GetResultCode reports it after COMPLETE or CLOSE.
    m_resultCode = resultData["error"].ToString();
    if (m_resultCode == RESULT_CODE_WAIT)
    {
      // The 30 s limit counts only frame time summed in callEverySecond, not server round trips.
      if (m_origin_time <= 30f)
      {
        StartCoroutine(callEverySecond());
      }
      else
      {
        // Overwrites the pending -1 so callers can tell a timeout from a server failure.
        m_resultCode = RESULT_CODE_UNKNOWN;
        DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
      }
    }
    else if (m_resultCode == RESULT_CODE_SUCCESS)
    {
      DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
    }
    else
    {
      DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
    }
  }

  /// <summary>
  /// This runs the same frame-by-frame 2 s poll as the other service. It asks the server every 2 s;
  /// a reply still pending after 30 s in all closes the purchase (onCompleteOrderCheck).
  /// </summary>
  IEnumerator callEverySecond()
  {
    yield return null;
    m_origin_time += Time.deltaTime;
    m_flow_time += Time.deltaTime;
		
    if( m_flow_time >= 2f && m_origin_time > 0f )// 2초
    {
      m_flow_time = 0f;
      checkValidOrder(); // 2초마다 체크
    }
    else if( m_flow_time < 2f && m_origin_time > 0f )
    {
      // Example: at 30 fps each run adds about 0.033 s, so about 60 chained runs pass between
      // requests.
      StartCoroutine(callEverySecond());
    }
  }

	private void onCompleteValidAuth(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(BaseEvent.COMPLETE, onCompleteValidAuth);
		
		Hashtable remoteData = WebManager.Instance.GetHashtableResultData();
		Hashtable resultData = (remoteData[PACKET_AUTH] as ArrayList)[0] as Hashtable;

		Debug.Log("xxx onCompleteValidAuth = " + resultData.toJson());
		// Stored for later Pay calls, which send it to the server as "puacc".
		m_userIDForYT = resultData[YTWebVariables.KEY_USER_ID].ToString();
		DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
	}

	private Dictionary<string, string> createLoginSendToServer(string clientid, string clientkey, string token)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(YTWebVariables.KEY_HEADER, PACKET_AUTH);
		parameters.Add(YTWebVariables.KEY_CLIENTID, clientid);
		parameters.Add(YTWebVariables.KEY_CLIENTKEY, clientkey);
		parameters.Add(YTWebVariables.KEY_TOKEN, token);
		return parameters;
	}
	
  private Dictionary<string, string> createPreOrderSendToServer(string _certKey, string accseq, string itemid, string puacc, string macadd, string ipadd, string imei, string imsi)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(YTWebVariables.KEY_HEADER, PACKET_PREORDER);
		parameters.Add(YTWebVariables.KEY_CERTKEY, _certKey);
		parameters.Add(YTWebVariables.KEY_ACCSEQ, accseq);
		parameters.Add(YTWebVariables.KEY_ITEMID, itemid);
		// These keys are written as literals rather than YTWebVariables constants, so a rename has
		// to be made here directly.
		parameters.Add("puacc", puacc);
		parameters.Add("macadd", macadd);
		parameters.Add("ipadd", ipadd);
		parameters.Add("imei", imei);
		parameters.Add("imsi", imsi);
		return parameters;
	}
	
  private Dictionary<string, string> createOrderCheck(string certkey, string accseq, string seq, string _orderNum)
  {
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add(YTWebVariables.KEY_HEADER, PACKET_CHECK_VALID_ORDER);
    parameters.Add(YTWebVariables.KEY_CERTKEY, certkey);
    parameters.Add(YTWebVariables.KEY_ACCSEQ, accseq);
    parameters.Add(YTWebVariables.KEY_SEQ, seq);
    parameters.Add(YTWebVariables.KEY_ORDER_NUMBER, _orderNum);
    return parameters;
  }
  
  // for SDK callback
  private Dictionary<string, string> createSDKCallBack( string _certKey, string _accseq, string _seq, string _orderNum, string _callBackData )
  {
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add(YTWebVariables.KEY_HEADER, PACKET_SET_SDK_CALLBACK);
    parameters.Add(YTWebVariables.KEY_CERTKEY, _certKey);
    parameters.Add(YTWebVariables.KEY_ACCSEQ, _accseq);
    parameters.Add(YTWebVariables.KEY_SEQ, _seq);
    parameters.Add(YTWebVariables.KEY_ORDER_NUMBER, _orderNum);
    parameters.Add(YTWebVariables.KEY_RESULT, _callBackData);
    return parameters;
  }

	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		// Clears every WebManager listener, including the pending COMPLETE handler, so a late
		// reply reaches none of them.
		WebManager.Instance.RemoveAllEventListener();
		
		// The popup is chosen by scene name; in any other scene only the listeners are cleared and
		// no event is dispatched.
		if( Application.loadedLevelName == "LoginScene" )
			LoginGUIManager.Instance.PopupPanelManager.OpenDiscardNetworkPanel();
		else if( Application.loadedLevelName == "WorldMapScene" )
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
}
