// Stand-in for the Unity engine's WWW and WWWForm (UnityEngine); not the engine's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// Real HTTP through one shared HttpClient; the request runs as a task and isDone turns true when
	// it ends. The proxy is HttpClient.DefaultProxy (from http_proxy unless set), read per request.
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { Proxy = new DefaultProxyRelay() });

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Text;
		string m_Error;
		Texture2D m_Texture;
		AssetBundle m_Bundle;

		public WWW(string url)
		{
			this.url = url;
			Start(new HttpRequestMessage(HttpMethod.Get, url));
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			var request = new HttpRequestMessage(HttpMethod.Post, url);
			request.Content = new ByteArrayContent(form.data);
			request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			Start(request);
		}

		// No cache here: the bundle is requested like any WWW (the version is not kept).
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }

		// null on success; the transport error or the HTTP status ("404 Not Found") on failure.
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; } }

		public string text
		{
			get
			{
				if (!m_Done || m_Bytes == null)
				{
					return string.Empty;
				}
				if (m_Text == null)
				{
					using (var reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
					{
						m_Text = reader.ReadToEnd();
					}
				}
				return m_Text;
			}
		}

		// Nothing is drawn: a blank placeholder.
		public Texture2D texture { get { return m_Texture ?? (m_Texture = new Texture2D()); } }

		// A bundle holds no art here: a downloaded one only answers Load (AssetBundle); none on failure.
		public AssetBundle assetBundle { get { return m_Done && m_Error == null ? m_Bundle ?? (m_Bundle = new AssetBundle()) : null; } }

		public void Dispose()
		{
			m_Cancel.Cancel();
		}

		void Start(HttpRequestMessage request)
		{
			Task.Run(() => Run(request));
		}

		async Task Run(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
					if (!response.IsSuccessStatusCode)
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				request.Dispose();
				m_Done = true;
			}
		}

		// Hands each request to whatever HttpClient.DefaultProxy is at that moment, so a proxy set
		// after the first request still applies.
		class DefaultProxyRelay : IWebProxy
		{
			public ICredentials Credentials { get; set; }
			public Uri GetProxy(Uri destination) { return HttpClient.DefaultProxy.GetProxy(destination); }
			public bool IsBypassed(Uri host) { return HttpClient.DefaultProxy.IsBypassed(host); }
		}
	}

	// Fields posted as application/x-www-form-urlencoded.
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
				{
					if (sb.Length > 0)
					{
						sb.Append('&');
					}
					sb.Append(Escape(f.Key)).Append('=').Append(Escape(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		static string Escape(string s)
		{
			return Uri.EscapeDataString(s).Replace("%20", "+");
		}
	}
}
