// Stand-in for UnityEngine's WWW and WWWForm: real HTTP (GET, or POST with form fields) through HttpClient, and
// file:/// reads; a coroutine can yield it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}

	// The request runs on a background task from the constructor. isDone is false in the frame the request was
	// made; from the next frame on it waits for the request to end. So a headless run, whose frames take no real
	// time, always sees a reply one frame later. While EngineHost.Offline, network requests fail at once.
	public sealed class WWW : IYieldInstruction, IDisposable
	{
		const int TimeoutSeconds = 30;
		// No proxy: the game's server is local (an HTTP_PROXY setting would otherwise catch 127.0.0.1 too).
		static readonly HttpClient s_http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };

		readonly Task m_task;
		readonly int m_frame;
		byte[] m_bytes = new byte[0];
		string m_error;
		Texture2D m_texture;

		public WWW(string url) : this(url, null, false) { }
		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.m_fields), true) { }
		public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData ?? new byte[0]), true) { }

		WWW(string url, HttpContent post, bool isPost)
		{
			this.url = url;
			m_frame = Time.frameCount;
			if (url is not null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				m_task = Task.Run(() => ReadFile(url));
			else if (EngineHost.Offline)
			{
				m_error = "Could not resolve host: no network";
				m_task = Task.CompletedTask;
			}
			else m_task = Task.Run(() => Fetch(url, isPost ? post ?? new ByteArrayContent(new byte[0]) : null));
		}

		public string url { get; }

		public bool isDone
		{
			get
			{
				if (Time.frameCount == m_frame) return false;
				try { m_task.Wait(); } catch (AggregateException) { }
				return true;
			}
		}

		// Null while not done or when the request succeeded; "<status> <reason>" for an HTTP error status.
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public string text { get { return isDone ? new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd() : ""; } }

		// A blank texture of the PNG's size when the reply is a readable PNG; else a blank placeholder.
		public Texture2D texture
		{
			get
			{
				if (!isDone) return new Texture2D();
				if (m_texture is null)
				{
					byte[] b = m_bytes;
					bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' && Encoding.ASCII.GetString(b, 12, 4) == "IHDR";
					m_texture = png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D();
				}
				return m_texture;
			}
		}

		public void Dispose() { }

		bool IYieldInstruction.keepWaiting { get { return !isDone; } }

		static int BigEndian(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }

		async Task Fetch(string url, HttpContent post)
		{
			try
			{
				using HttpResponseMessage reply = post is null ? await s_http.GetAsync(url) : await s_http.PostAsync(url, post);
				m_bytes = await reply.Content.ReadAsByteArrayAsync();
				if (!reply.IsSuccessStatusCode) m_error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
			}
			catch (TaskCanceledException) { m_error = "Request timeout"; }
			catch (Exception e) { m_error = e.InnerException?.Message ?? e.Message; }
		}

		// "file:///C:/x" and "file:////home/x" (a "/"-rooted path after "file:///") both name local files.
		void ReadFile(string url)
		{
			string path = Uri.UnescapeDataString(url.Substring("file://".Length)).TrimStart('/');
			if (path.Length < 2 || path[1] != ':') path = "/" + path;
			try { m_bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_error = "Couldn't open file " + path + ": " + e.Message; }
		}
	}
}
