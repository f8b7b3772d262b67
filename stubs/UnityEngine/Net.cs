// Part of the plain stand-in for the Unity engine: WWW and WWWForm doing real HTTP through HttpClient, to loopback hosts only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		sealed class Part
		{
			public string name;
			public string text;
			public byte[] data;
			public string fileName;
			public string mimeType;
		}

		List<Part> m_Parts = new List<Part>();
		bool m_Multipart;

		public void AddField(string fieldName, string value)
		{
			Part p = new Part();
			p.name = fieldName;
			p.text = value ?? "";
			m_Parts.Add(p);
		}

		/// <summary>
		/// The encoding argument is ignored in this stub, while Unity uses it to encode the value.
		/// </summary>
		public void AddField(string fieldName, string value, Encoding e)
		{
			AddField(fieldName, value);
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			AddBinaryData(fieldName, contents, null, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			AddBinaryData(fieldName, contents, fileName, null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			Part p = new Part();
			p.name = fieldName;
			p.data = contents ?? new byte[0];
			p.fileName = fileName ?? fieldName + ".dat";
			p.mimeType = mimeType ?? "application/octet-stream";
			m_Parts.Add(p);
			m_Multipart = true;
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		/// <summary>
		/// Binary parts are skipped, so for a form with AddBinaryData this returns only the text
		/// fields joined as URL-encoded pairs, unlike Unity, which returns the whole multipart
		/// body.
		/// </summary>
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (Part p in m_Parts)
				{
					if (p.data != null)
					{
						continue;
					}
					if (sb.Length > 0)
					{
						sb.Append('&');
					}
					sb.Append(Uri.EscapeDataString(p.name)).Append('=').Append(Uri.EscapeDataString(p.text));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		internal HttpContent ToContent()
		{
			if (!m_Multipart)
			{
				ByteArrayContent c = new ByteArrayContent(data);
				c.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
				return c;
			}
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (Part p in m_Parts)
			{
				if (p.data == null)
				{
					m.Add(new StringContent(p.text, Encoding.UTF8), p.name);
				}
				else
				{
					ByteArrayContent b = new ByteArrayContent(p.data);
					b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(p.mimeType);
					m.Add(b, p.name, p.fileName);
				}
			}
			return m;
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true });

		string m_Url;
		volatile bool m_IsDone;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		bool m_Counted;
		int m_Generation;

		public WWW(string url)
		{
			Start(url, null, null, null);
		}

		public WWW(string url, WWWForm form)
		{
			Start(url, form, null, null);
		}

		public WWW(string url, byte[] postData)
		{
			Start(url, null, postData, null);
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Start(url, null, postData, headers);
		}

		public WWW(string url, WWWForm form, Dictionary<string, string> headers)
		{
			Start(url, form, null, headers);
		}

		/// <summary>
		/// No caching in this stub: version and crc are ignored, and a plain download starts each
		/// time.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			return new WWW(url);
		}

		static bool IsLoopback(Uri uri)
		{
			if (uri.IsLoopback)
			{
				return true;
			}
			IPAddress address;
			return IPAddress.TryParse(uri.Host.Trim('[', ']'), out address) && IPAddress.IsLoopback(address);
		}

		void Start(string url, WWWForm form, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				Fail("Malformed URL");
				return;
			}
			if (uri.IsFile)
			{
				try
				{
					m_Bytes = File.ReadAllBytes(uri.LocalPath);
				}
				catch (Exception e)
				{
					m_Error = e.Message;
				}
				m_IsDone = true;
				return;
			}
			if (uri.Scheme != "http" && uri.Scheme != "https")
			{
				Fail("Unsupported protocol");
				return;
			}
			// Unity would connect to any host; this stub fails every request whose host is not a
			// loopback address, using this error text.
			if (!IsLoopback(uri))
			{
				Fail("Cannot resolve destination host");
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(form != null || postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
			if (form != null)
			{
				request.Content = form.ToContent();
			}
			else if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> h in headers)
				{
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
			}
			lock (client)
			{
				EngineLoop.requestsInFlight++;
				m_Counted = true;
				m_Generation = EngineLoop.requestsGeneration;
			}
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					Dictionary<string, string> h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Headers)
					{
						h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					}
					foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Content.Headers)
					{
						h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					}
					m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					m_Headers = h;
					if (!response.IsSuccessStatusCode)
					{
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				Done();
			}
		}

		void Done()
		{
			lock (client)
			{
				if (m_Counted)
				{
					m_Counted = false;
					if (m_Generation == EngineLoop.requestsGeneration)
					{
						EngineLoop.requestsInFlight--;
					}
				}
			}
			m_IsDone = true;
		}

		void Fail(string error)
		{
			m_Error = error;
			m_IsDone = true;
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return m_IsDone; }
		}

		/// <summary>
		/// Only 0 or 1 here, where Unity reports fractional progress while the transfer runs.
		/// </summary>
		public float progress
		{
			get { return m_IsDone ? 1f : 0f; }
		}

		public float uploadProgress
		{
			get { return m_IsDone ? 1f : 0f; }
		}

		public int bytesDownloaded
		{
			get { return m_IsDone ? m_Bytes.Length : 0; }
		}

		public string error
		{
			get { return m_IsDone ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return m_IsDone ? m_Bytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				if (!m_IsDone)
				{
					return "";
				}
				return Encoding.UTF8.GetString(m_Bytes);
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return m_IsDone ? m_Headers : new Dictionary<string, string>(); }
		}

		/// <summary>
		/// Ignores the downloaded bytes and returns a new 8x8 texture named after the URL, where
		/// Unity decodes the image data.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				t.name = m_Url;
				return t;
			}
		}

		public Texture2D textureNonReadable
		{
			get { return texture; }
		}

		public AudioClip audioClip
		{
			get { return GetAudioClip(); }
		}

		public AudioClip GetAudioClip()
		{
			AudioClip c = new AudioClip();
			c.name = m_Url;
			return c;
		}

		public AudioClip GetAudioClip(bool threeD)
		{
			return GetAudioClip();
		}

		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			return GetAudioClip();
		}

		public AssetBundle assetBundle
		{
			get { return m_IsDone && m_Error == null ? AssetBundle.LoadFromMemory(m_Bytes) : null; }
		}

		/// <summary>
		/// Empty here, whereas Unity loads the downloaded image into the given texture.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex)
		{
		}

		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s)
		{
			return UnEscapeURL(s, Encoding.UTF8);
		}

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			return WebUtility.UrlDecode(s);
		}
	}
}
