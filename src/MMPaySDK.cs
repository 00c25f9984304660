/*
 * Drives an in-app purchase through a native Android billing class and then confirms it with the
 * game server. Start stores the singleton, finds the current activity, registers the native
 * listener and sends the app credentials; the reply to SetApp triggers InitApp, and an init reply
 * with code 100 dispatches COMPLETE. Pay starts a bill, the raw bill result is forwarded to the
 * server, and once the server has it the trade ID is parsed out and the server is polled every 2
 * s, for about 30 s at most, until it answers COMPLETE or CLOSE. The result code, trade ID, order
 * time and the two timers are instance fields shared by every step, so a second Pay before the
 * first finishes overwrites them.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Form-field names for the server packets; the constructor throws, so the class is used only
/// through its constants.
/// </summary>
class MMWebVariables
{
	public const string KEY_HEADER = "header";
	public const string KEY_CERTKEY = "certkey";
	public const string KEY_ACCSEQ = "accseq";
	public const string KEY_APPID   = "appid";
	public const string KEY_ORDERID = "orderid";
	public const string KEY_TRADEID = "tradeid";
	public const string KEY_ORDERTYPE = "ordertype";
	public const string KEY_ORDER_REQUEST_TIME = "orderreqtime";
	public const string KEY_RESULT = "result";

	public MMWebVariables()
	{
		throw new UnityException("Static");
	}
}

public class MMPaySDK : DispatcherObject
{
	/// <summary>
	/// Assigned in Start rather than Awake, so Instance stays null until this object's first Start
	/// has run.
	/// </summary>
	public static MMPaySDK Instance = null;
	
	/// <summary>
	/// Each header value is also the key under which GetHashtableResultData returns that packet's
	/// reply.
	/// </summary>
	public const string PACKET_CHECK_VALID_ORDER        = "tGetCheckOrder_MM";
	public const string PACKET_SET_SDK_CALLBACK         = "tSetSDKCallBack_MM";
	
	private const string APPID = "YOUR_MM_APP_ID";
	private const string APPKEY = "YOUR_MM_APP_KEY";
	
	/// <summary>
	/// Total frame time spent polling; onCompleteValidReceiptMM gives up once it passes 30 s. It
	/// grows only inside callEverySecond, so server round-trip time is not counted.
	/// </summary>
	private float m_origin_time = 0f;
	/// <summary>
	/// Time since the last server request; callEverySecond resets it to 0 each time it reaches 2 s.
	/// </summary>
	private float m_flow_time = 0f;
	
	private string m_payCode;
	private string m_tradeID;
	/// <summary>
	/// Holds the whole raw bill result until onCompleteTransferSDKCallBack parses it, then only its
	/// first field.
	/// </summary>
	private string m_resultCode = string.Empty;
	/// <summary>
	/// HHmmss stamp of the last Pay, sent in both server packets so they refer to the same order.
	/// </summary>
	private string m_orderReqTime;
	
	private AndroidJavaClass unityPlayer;
	private AndroidJavaObject curActivity;
	private AndroidJavaClass MMClass;
	
	void Start ()
	{ 
		Instance = this;
		DontDestroyOnLoad(gameObject);
		
		unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		MMClass = new AndroidJavaClass("com.tom.dizzyrun.MMPaySDKUnity");
		curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// The listener is registered before SetApp so it is in place when the native side replies.
		SetListener();
		
		SetApp(APPID, APPKEY);
	}
	
	public string GetTradeID() { return m_tradeID; }
	public string GetOrderTime() { return m_orderReqTime; }

	public static string GetAppKey() { return APPKEY; }
	public static string GetAppID() { return APPID; }
	
	public string GetResultCode() { return m_resultCode; }
	
	public float GetOriginTime() { return m_origin_time; }
	
	public void SetListener()
	{
		// Every native call is posted to the Android UI thread and runs later; results come back
		// through the On...Result methods, not as return values.
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx SetListener");
			MMClass.CallStatic("SetListener");
		});
	}
	
	public void SetApp( string APPID, string APPKEY )
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx SetApp");
			MMClass.CallStatic("SetApp", APPID, APPKEY, true);
		});
	}
	
	public void InitApp()
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx InitApp");
			MMClass.CallStatic("InitApp", curActivity, "unity call");
		});
	}
	
	public void BillApp(string paycode, int ordercount, string serverdata, bool bnext)
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx BillApp");
			MMClass.CallStatic("BillApp", curActivity, paycode, ordercount, serverdata, bnext);
		});
	}
	
	public void QueryApp(string paycode, string tradeid)
	{
		curActivity.Call("runOnUiThread", (AndroidJavaRunnable)delegate
		{
			Debug.Log("xxx QueryApp");
			MMClass.CallStatic("QueryApp", curActivity, paycode, tradeid);
		});
	}
	
	public void Logout()
	{
		DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
	}

	/// <summary>
	/// Example: account seq 1234 at 14:05:09 gives server data "M1234D140509". The stamp has
	/// one-second resolution, so two Pays in the same second produce the same string.
	/// </summary>
	public void Pay( string _payCode )
	{
		m_payCode = _payCode;
    m_orderReqTime = System.DateTime.Now.ToString("HHmmss");
    
		StringBuilder sb = new StringBuilder();
		sb.Append("M");
		sb.Append(UserDataManager.Instance.GetAccountSeq());
		sb.Append("D");
		sb.Append(m_orderReqTime);
    
		Debug.Log("xxx bill accseq " + sb.ToString());
		BillApp(m_payCode, 1, sb.ToString(), false);
	}

	private void OnSetAppResult(string result)
	{
		Debug.Log("xxx OnSetAppResult = " + result);
		// The SetApp reply is not inspected; InitApp follows whatever the result is.
		InitApp();
	}

	private void OnInitAppResult(string result)
	{
		Debug.Log("xxx OnInitAppResult = " + result);
		// The reply must contain ':'; only a code of "100" after it dispatches COMPLETE, and any
		// other code dispatches nothing.
		string[] resultSplit = result.Split(':');
		switch(resultSplit[1])
		{
		case "100":
			DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
			break;
		}
	}

	private void OnBillingAppResult(string result)
	{
		Debug.Log("xxx OnBillingAppResult : " + result);
		// Kept raw so onCompleteTransferSDKCallBack can parse it after the server has acknowledged
		// it.
		m_resultCode = result;
		
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			// WebManager's COMPLETE event is shared by all requests, so each handler removes both
			// listeners before anything else to stop it catching the next request's reply.
			WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
			WebManager.Instance.AddEventListener(BaseEvent.COMPLETE, onCompleteTransferSDKCallBack);
			WebManager.Instance.SendToWeb_MM(createSDKCallBack(UserDataManager.Instance.GetCertificationKey(), 
			                                                UserDataManager.Instance.GetAccountSeq(),
			                                                result),
			PACKET_SET_SDK_CALLBACK);
		}
		else
		{
			// Offline, nothing is sent and no event is dispatched; the flow ends with the popup.
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}
  
  private void OnQueryAppResult(string result)
  {
    Debug.Log("xxx OnQueryAppResult = " + result);
  }

	/// <summary>
	/// Asks the server whether trade m_tradeID is confirmed; the reply goes to
	/// onCompleteValidReceiptMM, which may schedule the next poll.
	/// </summary>
	private void transferReceiptToken()
	{
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
			WebManager.Instance.AddEventListener(BaseEvent.COMPLETE, onCompleteValidReceiptMM);
			WebManager.Instance.SendToWeb_MM(createSetBuyStoreItem_MM(UserDataManager.Instance.GetCertificationKey(), 
                                                              UserDataManager.Instance.GetAccountSeq(), 
																	m_tradeID),
			                              PACKET_CHECK_VALID_ORDER);
		}
		else
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}

	/// <summary>
	/// Each run waits one frame and adds that frame's time, then starts itself again until 2 s have
	/// gathered. At that point it asks the server once. A reply still pending after 30 s in all
	/// closes the purchase (onCompleteValidReceiptMM).
	/// </summary>
	IEnumerator callEverySecond()
	{
		yield return null;
		m_origin_time += Time.deltaTime;
		m_flow_time += Time.deltaTime;
		
		if( m_flow_time >= 2f && m_origin_time > 0f )// 2초
		{
			m_flow_time = 0f;
			transferReceiptToken(); // 2초마다 체크
		}
		else if( m_flow_time < 2f && m_origin_time > 0f )
		{
			// Example: at 60 fps each run adds about 0.0167 s, so roughly 120 chained runs pass
			// before the next server request.
			StartCoroutine(callEverySecond());
		}
	}

	/// <summary>
	/// The server's "error" field means: "-1" is still pending, so polling continues; "0" is
	/// confirmed. Any other value closes the purchase.
	/// </summary>
	private void onCompleteValidReceiptMM(BaseEvent _event)
	{
		Debug.Log("xxx onCompleteValidReceiptMM");
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(BaseEvent.COMPLETE, onCompleteValidReceiptMM);

		Hashtable remoteData = WebManager.Instance.GetHashtableResultData();
		// The reply table maps the header to an ArrayList whose first element is the result row.
		Hashtable resultData = (remoteData[PACKET_CHECK_VALID_ORDER] as ArrayList)[0] as Hashtable;
		
		Debug.Log ("xxx resultdata = " + resultData["error"].ToString());

		if (resultData["error"].ToString() == "-1")
		{
			if (m_origin_time <= 30f)
			{
				StartCoroutine(callEverySecond());
			}
			else
			{
				DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
			}
		}
		else if(resultData["error"].ToString() == "0")
		{
			DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
		}
		else
		{
			DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
		}
	}
  
  private void onCompleteTransferSDKCallBack( BaseEvent _event )
  {
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(BaseEvent.COMPLETE, onCompleteTransferSDKCallBack);
    
		//resultCode|tradeID|orderID|payCode|leftDay
    m_tradeID = string.Empty;
    
    // Example: "1|T123" gives resultCode "1" and trade ID "T123" and leaves the other fields
    // empty; the length checks keep short strings from going out of range.
    string[] strSplit = m_resultCode.Split('|');
		string resultCode = string.Empty;
    string orderID = string.Empty;
    string payCode = string.Empty;
    string leftDay = string.Empty;
    
    if( strSplit.Length >= 1 && strSplit[0] != null )
			resultCode = strSplit[0];
    if( strSplit.Length >= 2 && strSplit[1] != null )
			m_tradeID = strSplit[1];
    if( strSplit.Length >= 3 && strSplit[2] != null )
      orderID = strSplit[2];
    if( strSplit.Length >= 4 && strSplit[3] != null )
      payCode = strSplit[3];
    if( strSplit.Length >= 5 && strSplit[4] != null )
      leftDay = strSplit[4];
    
    Debug.Log("xxx resultCode(" + resultCode + ") tradeID(" + m_tradeID + ") orderID(" + orderID + ") payCode(" + payCode + ") leftDay(" + leftDay + ")");
    // From here GetResultCode returns only the first field, not the whole bill string.
    m_resultCode = resultCode;
    // Both timers restart so the 30 s polling window belongs to this trade.
    m_origin_time = 0.0f;
    m_flow_time = 0.0f;
    
		switch(resultCode)
		{
    case "1": // success
      // Only "1" goes on to verification; any other first field dispatches CLOSE without asking
      // the server.
      transferReceiptToken();   //tradeID
      break;
    default:
      DispatchEvent(new BaseEvent(BaseEvent.CLOSE, gameObject));
      break;
		}
  }

	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		// Clears every WebManager listener, including whichever COMPLETE handler was waiting, so a
		// late reply reaches none of them; no event is dispatched.
		WebManager.Instance.RemoveAllEventListener();
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	private Dictionary<string, string> createSetBuyStoreItem_MM( string certkey, string accseq, string tradeid )
  {
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    // Uses the YT key constants for header and certkey; their values match the MM ones, so the
    // packet is the same.
    parameters.Add(YTWebVariables.KEY_HEADER, PACKET_CHECK_VALID_ORDER);
    parameters.Add(YTWebVariables.KEY_CERTKEY, certkey);
    parameters.Add(MMWebVariables.KEY_ACCSEQ, accseq);
    parameters.Add(MMWebVariables.KEY_TRADEID, tradeid);
    parameters.Add(MMWebVariables.KEY_ORDER_REQUEST_TIME, m_orderReqTime);
    return parameters;
  }
  
  private Dictionary<string, string> createSDKCallBack( string _certKey, string _accseq, string _result )
  {
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    parameters.Add(MMWebVariables.KEY_HEADER, PACKET_SET_SDK_CALLBACK);
    parameters.Add(MMWebVariables.KEY_CERTKEY, _certKey);
    parameters.Add(MMWebVariables.KEY_ACCSEQ, _accseq);
    parameters.Add(MMWebVariables.KEY_ORDER_REQUEST_TIME, m_orderReqTime);
    parameters.Add(MMWebVariables.KEY_RESULT, _result);
    return parameters;
  }
}
