// Stands in for the game's server (not rebuilt): HTTP on 127.0.0.1, one packet per form-encoded POST, replies
// computed from the request and an in-memory account state (see README). This file: transport, envelope, sign-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServerStandIn
{
	/// <summary>
	/// The game server stand-in. <c>Start(port)</c> serves http://127.0.0.1:port/ (any path); each request's form
	/// fields carry "header" (the packet name), "accseq" and "certkey"; the reply is
	/// <c>{ "&lt;packet&gt;": [ { "error": code, "message": text (on -50), ...fields } ] }</c>.
	/// Accounts live in memory for the server's lifetime.
	/// </summary>
	public partial class GameServer
	{
		public const int SUCCESS = 0, INVALID_PACKET = -1, SYSTEM_ERROR = -10, MESSAGE = -50;

		// Packets answered without a signed-in account.
		static readonly HashSet<string> s_open = new HashSet<string> { "tSetNewAccount", "tGetLogin", "tGetUnicomAuth" };
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly object m_lock = new object();
		readonly Dictionary<string, Func<Request, Account, object>> m_packets = new Dictionary<string, Func<Request, Account, object>>();
		readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
		readonly Random m_random;
		readonly Tables m_db;
		HttpListener m_listener;
		Thread m_thread;
		int m_nextSeq = 1000;

		/// <param name="dataFolder">the folder of the DB tables; default Resources/DB next to the program (or src/Resources/DB above it)</param>
		/// <param name="seed">seed of the draws (gacha, chests, rune improve), or null for a random one</param>
		public GameServer(string dataFolder = null, int? seed = null)
		{
			m_random = seed.HasValue ? new Random(seed.Value) : new Random();
			m_db = new Tables(dataFolder ?? FindResources("DB"));
			AddAccountPackets();
			AddShopPackets();
			AddRunePackets();
			AddSocialPackets();
			AddPlayPackets();
			AddBillingPackets();
		}

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>Serves on 127.0.0.1:port (0 = a free port) on a background thread; returns the port.</summary>
		public int Start(int port = 0)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			m_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			m_thread.Start();
			return port;
		}

		public void Stop()
		{
			if (m_listener == null) return;
			m_listener.Close();
			m_listener = null;
			m_thread.Join(2000);
		}

		/// <summary>The state of the account of this seq (null when none), for a test to give it what no packet gives.</summary>
		internal Account FindAccount(string seq)
		{
			lock (m_lock) { Account a; return m_accounts.TryGetValue(seq, out a) ? a : null; }
		}

		/// <summary>Answers one packet (the request's form fields) with the reply's JSON text, as over HTTP.</summary>
		public string Handle(IDictionary<string, string> fields)
		{
			Request q = new Request(fields);
			string header = q.Str("header");
			object entries;
			lock (m_lock)
			{
				Func<Request, Account, object> packet;
				Account account;
				if (!m_packets.TryGetValue(header, out packet)) entries = Err(INVALID_PACKET, "unknown packet");
				else if (!m_accounts.TryGetValue(q.Str("accseq"), out account) || account.CertKey != q.Str("certkey"))
					entries = s_open.Contains(header) ? packet(q, null) : Err(INVALID_PACKET, "not signed in");
				else
				{
					account.Recharge(DateTime.Now);
					account.LastActivity = DateTime.Now;
					entries = packet(q, account);
				}
			}
			List<object> list = entries as List<object> ?? new List<object> { entries };
			return JsonSerializer.Serialize(new Dictionary<string, object> { { header, list } }, s_json);
		}

		void Serve()
		{
			HttpListener listener = m_listener;
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try
				{
					string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
					Dictionary<string, string> fields = ParseForm(context.Request.Url.Query.TrimStart('?'));
					foreach (KeyValuePair<string, string> f in ParseForm(body)) fields[f.Key] = f.Value;
					byte[] reply = Encoding.UTF8.GetBytes(Handle(fields));
					context.Response.ContentType = "application/json; charset=utf-8";
					context.Response.OutputStream.Write(reply, 0, reply.Length);
				}
				catch (Exception e)
				{
					// The client may have gone (the connection closed): then there is no one to answer.
					Console.Error.WriteLine("GameServer: " + e);
					try { context.Response.StatusCode = 500; } catch (Exception) { }
				}
				try { context.Response.Close(); } catch (Exception) { }
			}
		}

		static Dictionary<string, string> ParseForm(string text)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return fields;
		}

		/// <summary>Resources/NAME next to the program, else src/Resources/NAME in a folder above it.</summary>
		internal static string FindResources(string name)
		{
			string here = Path.Combine(AppContext.BaseDirectory, "Resources", name);
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); !Directory.Exists(here) && dir != null; dir = dir.Parent)
				if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources", name))) return Path.Combine(dir.FullName, "src", "Resources", name);
			return here;
		}

		//--------------------------------------------
		// replies
		//--------------------------------------------
		/// <summary>A reply entry with error 0 and the given name/value pairs.</summary>
		static Dictionary<string, object> Ok(params object[] pairs) { return Entry(SUCCESS, pairs); }

		static Dictionary<string, object> Entry(int code, params object[] pairs)
		{
			Dictionary<string, object> entry = new Dictionary<string, object> { { "error", code } };
			for (int i = 0; i + 1 < pairs.Length; i += 2) entry[(string)pairs[i]] = pairs[i + 1];
			return entry;
		}

		/// <summary>An error entry; the message is what the client shows for -50.</summary>
		static Dictionary<string, object> Err(int code, string message = "") { return Entry(code, "message", message); }

		static string Time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

		string NewSeq() { return (++m_nextSeq).ToString(CultureInfo.InvariantCulture); }
	}

	/// <summary>A packet's form fields, read leniently (a missing or malformed number reads as the default).</summary>
	sealed class Request
	{
		readonly IDictionary<string, string> m_fields;
		public Request(IDictionary<string, string> fields) { m_fields = fields; }
		public string Str(string key) { string v; return m_fields.TryGetValue(key, out v) && v != null ? v.Trim() : ""; }
		public long Long(string key, long def = 0) { long v; return long.TryParse(Str(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def; }
		public int Int(string key, int def = 0) { return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Long(key, def))); }
		public bool Flag(string key) { string v = Str(key).ToLowerInvariant(); return v == "1" || v == "true"; }
		public bool Is(string key, string name) { return string.Equals(Str(key), name, StringComparison.OrdinalIgnoreCase); }
	}
}
