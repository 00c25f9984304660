using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts packets (WebPacketFactory) to the game server as form fields and keeps the decoded
/// reply. Each request ends in exactly one "complete" (the reply decoded; read it with
/// GetHashtableResultData) or one "network error" (no network, a transport error, or a reply that
/// is not a JSON object). The server address is the text resource Settings/ServerURL, overridden
/// by the environment variable GAME_SERVER_URL.
/// </summary>
public class WebManager : DispatcherObject
{
	public static WebManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<WebManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static WebManager m_instance;

	public const string NETWORK_ERROR = "network error";
	public const string COMPLETE = "complete";

	public const string SERVER_URL_RESOURCE = "Settings/ServerURL";
	public const string SERVER_URL_ENVIRONMENT = "GAME_SERVER_URL";

	public enum ResultCode
	{
		SUCCESS = 0,
		INVALID_PACKET = -1,
		SYSTEM_ERROR = -10,
		LOGICAL_ERROR = -50,
	}

	// The last reply, decoded; null while a request runs and after a failed one.
	private Hashtable m_resultData;

	public WebManager()
	{
	}

//=========================================================
// Common Interface
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		// A second manager (LoginScene loaded again) leaves the first one in charge.
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

//=========================================================
// public functions
//---------------------------------------------------------
	// The two flags are passed by the callers but change nothing visible in src; they are kept for
	// the callers' sake and ignored.
	public void SendToWeb(Dictionary<string, string> _packet, bool _reserved1 = false, bool _reserved2 = false)
	{
		string packetName = string.Empty;
		if (_packet != null && _packet.ContainsKey(WebPacketFactory.HEADER)) packetName = _packet[WebPacketFactory.HEADER];
		send(_packet, packetName);
	}

	// China Mobile MM billing packets; same server and envelope as the game packets.
	public void SendToWeb_MM(Dictionary<string, string> _packet, string _packetName)
	{
		send(_packet, _packetName);
	}

	// China Unicom billing packets; same server and envelope as the game packets.
	public void SendToWeb_YT(Dictionary<string, string> _packet, string _packetName)
	{
		send(_packet, _packetName);
	}

	public Hashtable GetHashtableResultData()
	{
		return m_resultData;
	}

	// GAME_SERVER_URL when set, else the text of Settings/ServerURL; empty when neither is set.
	public static string GetServerURL()
	{
		string url = Environment.GetEnvironmentVariable(SERVER_URL_ENVIRONMENT);
		if (string.IsNullOrEmpty(url) || url.Trim().Length == 0)
		{
			TextAsset setting = Resources.Load<TextAsset>(SERVER_URL_RESOURCE);
			url = (setting != null) ? setting.text : string.Empty;
		}
		return url.Trim();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void send(Dictionary<string, string> _packet, string _packetName)
	{
		m_resultData = null;
		StartCoroutine(request(_packet, _packetName));
	}

	private IEnumerator request(Dictionary<string, string> _packet, string _packetName)
	{
		string url = GetServerURL();

		// The failure is reported from the next frame, never inside SendToWeb, so a caller that
		// removes its listeners in the handler is not re-entered.
		if (Application.internetReachability == NetworkReachability.NotReachable || url.Length == 0 || _packet == null)
		{
			yield return null;
			dispatchNetworkError();
			yield break;
		}

		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> field in _packet)
			form.AddField(field.Key, field.Value ?? string.Empty);

		WWW www = new WWW(url, form);
		yield return www;

		Hashtable reply = null;
		if (string.IsNullOrEmpty(www.error))
			reply = MiniJSON.jsonDecode(www.text) as Hashtable;

		if (reply == null)
		{
			dispatchNetworkError();
			yield break;
		}

		// A bare reply ({ "error": ... }) is put under the packet name, the shape the readers expect.
		if (!string.IsNullOrEmpty(_packetName) && !reply.ContainsKey(_packetName) && reply.ContainsKey(WebResultFactory.ERROR))
		{
			Hashtable wrapped = new Hashtable();
			ArrayList entries = new ArrayList();
			entries.Add(reply);
			wrapped[_packetName] = entries;
			reply = wrapped;
		}

		m_resultData = reply;
		DispatchEvent(new BaseEvent(COMPLETE, gameObject));
	}

	private void dispatchNetworkError()
	{
		m_resultData = null;
		DispatchEvent(new BaseEvent(NETWORK_ERROR, gameObject));
	}
}
