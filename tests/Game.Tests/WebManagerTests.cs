using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class WebManagerTests
{
	// A one-reply-per-request HTTP server on a free local port; records the posted forms.
	sealed class Server : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		public readonly List<string> Forms = new List<string>();
		public string Reply = "";
		public string Url;

		public Server()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await m_listener.GetContextAsync(); }
				catch (Exception) { return; }
				using (StreamReader reader = new StreamReader(context.Request.InputStream)) lock (Forms) Forms.Add(reader.ReadToEnd());
				byte[] body = Encoding.UTF8.GetBytes(Reply);
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		public void Dispose() { m_listener.Stop(); }
	}

	[Fact]
	public void EachRequestEndsInOneCompleteOrOneNetworkError()
	{
		Engine.Clear();
		new GameObject("WebManager").AddComponent<WebManager>();
		WebManager web = WebManager.Instance;
		List<string> events = new List<string>();
		web.AddEventListener("complete", e => events.Add("complete"));
		web.AddEventListener("network error", e => events.Add("network error"));

		string saved = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// The address is the setting file's unless the environment names another.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Assert.StartsWith("http://127.0.0.1:", WebManager.GetServerURL());
		using (Server server = new Server())
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			try
			{
				// A reply: the packet's fields were posted as a form, and the reply is kept decoded.
				server.Reply = "{\"tGetCurrency\":[{\"error\":0,\"diamond\":12}]}";
				web.SendToWeb(WebPacketFactory.CreateGetCurrency("1001", "key"), false, false);
				Engine.RunUntil(() => events.Count > 0);
				Assert.Equal(new[] { "complete" }, events);
				Assert.Contains("header=tGetCurrency", server.Forms[0]);
				Assert.Contains("accseq=1001", server.Forms[0]);
				Assert.Contains("certkey=key", server.Forms[0]);
				Assert.Equal(12, WebResultFactory.CreateAccountInfoList(web.GetHashtableResultData(), "tGetCurrency").Diamond);

				// A reply that is not JSON is a network error and leaves no result.
				events.Clear();
				server.Reply = "<html>oops</html>";
				web.SendToWeb(WebPacketFactory.CreateGetCurrency("1001", "key"), false, false);
				Engine.RunUntil(() => events.Count > 0);
				Engine.RunUntil(() => false, 5);
				Assert.Equal(new[] { "network error" }, events);
				Assert.Null(web.GetHashtableResultData());

				// No network: one network error, from a later frame, and nothing is posted.
				events.Clear();
				int posted = server.Forms.Count;
				EngineHost.Offline = true;
				web.SendToWeb(WebPacketFactory.CreateGetCurrency("1001", "key"), false, false);
				Assert.Empty(events);
				Engine.RunUntil(() => false, 5);
				Assert.Equal(new[] { "network error" }, events);
				Assert.Equal(posted, server.Forms.Count);
			}
			finally
			{
				EngineHost.Offline = false;
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", saved);
			}
		}
	}
}
