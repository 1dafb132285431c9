// Stands in for the Unity engine: WWW, WWWForm and UnityEngine.Networking.UnityWebRequest. Requests are real HTTP
// (System.Net.Http) to the URL given, so a local server stand-in can answer; they run in the background and are
// done when the answer has come.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One HTTP exchange running in the background.
	internal sealed partial class HttpJob
	{
		static readonly HttpClient s_Client = new HttpClient();

		volatile bool m_Done;
		public bool done { get { return m_Done; } }
		public string error;
		public byte[] bytes = new byte[0];
		public long status;

		public HttpJob(string method, string url, byte[] body, string contentType)
		{
			Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url);
					if (body != null)
					{
						req.Content = new ByteArrayContent(body);
						if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
					}
					using (HttpResponseMessage resp = await s_Client.SendAsync(req))
					{
						status = (long)resp.StatusCode;
						bytes = await resp.Content.ReadAsByteArrayAsync();
						if (!resp.IsSuccessStatusCode) httpError = status + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					Exception inner = e.InnerException ?? e;
					error = inner.Message;
				}
				finally
				{
					m_Done = true;
				}
			});
		}

		public string httpError;
	}

	public sealed partial class WWWForm
	{
		readonly List<string> m_Names = new List<string>();
		readonly List<byte[]> m_Values = new List<byte[]>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		readonly string m_Boundary = "----form" + Guid.NewGuid().ToString("N");
		bool m_Multipart;

		public WWWForm() { }

		public void AddField(string fieldName, string value)
		{
			m_Names.Add(fieldName);
			m_Values.Add(Encoding.UTF8.GetBytes(value ?? ""));
			m_FileNames.Add(null);
			m_Types.Add("text/plain; charset=\"utf-8\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = null)
		{
			m_Multipart = true;
			m_Names.Add(fieldName);
			m_Values.Add(contents ?? new byte[0]);
			m_FileNames.Add(fileName ?? "file.dat");
			m_Types.Add(mimeType ?? "application/octet-stream");
		}

		internal string contentType
		{
			get { return m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded"; }
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", contentType } }; }
		}

		// The body: url-encoded fields, or multipart when binary data was added.
		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (!m_Multipart)
				{
					for (int i = 0; i < m_Names.Count; i++)
					{
						if (i > 0) ms.WriteByte((byte)'&');
						byte[] part = Encoding.ASCII.GetBytes(Uri.EscapeDataString(m_Names[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_Values[i])));
						ms.Write(part, 0, part.Length);
					}
					return ms.ToArray();
				}
				for (int i = 0; i < m_Names.Count; i++)
				{
					StringBuilder head = new StringBuilder();
					head.Append("--").Append(m_Boundary).Append("\r\n");
					head.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
					head.Append("Content-disposition: form-data; name=\"").Append(m_Names[i]).Append('"');
					if (m_FileNames[i] != null) head.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
					head.Append("\r\n\r\n");
					byte[] h = Encoding.UTF8.GetBytes(head.ToString());
					ms.Write(h, 0, h.Length);
					ms.Write(m_Values[i], 0, m_Values[i].Length);
					ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.ASCII.GetBytes("--" + m_Boundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}

	public partial class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpJob m_Job;
		readonly string m_Url;
		Texture2D m_Texture;

		public WWW(string url)
		{
			m_Url = url;
			m_Job = new HttpJob("GET", url, null, null);
		}
		public override bool keepWaiting { get { return !m_Job.done; } }

		public string error
		{
			get
			{
				if (!m_Job.done) return null;
				return m_Job.error ?? m_Job.httpError;
			}
		}

		public byte[] bytes { get { return m_Job.done ? m_Job.bytes : new byte[0]; } }

		// The downloaded image as a texture (its size read from the image header; pixels are not decoded).
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					m_Texture.LoadImage(bytes);
				}
				return m_Texture;
			}
		}

		/// <summary>
		/// Does nothing here, so the background request runs on, while Unity's Dispose aborts the
		/// download and frees it.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}
	}

	public sealed partial class Texture2D
	{
		// Takes the image size from a PNG or JPEG header; the pixels stay blank (no image decoding here).
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			m_Width = w;
			m_Height = h;
			m_Pixels = new Color[w * h];
			return true;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}
}

namespace UnityEngine.Networking
{
	public partial class UploadHandler
	{
		internal byte[] m_Data;
		public string contentType { get; set; }
	}

	public partial class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest m_Request;
		internal override bool Done { get { return m_Request.isDone; } }
	}

	public partial class UnityWebRequest : IDisposable
	{
		HttpJob m_Job;
		readonly string m_Url;
		readonly string m_Method;

		public UnityWebRequest(string url, string method)
		{
			m_Url = url;
			m_Method = method;
		}

		public UploadHandler uploadHandler { get; set; }
		/// <summary>
		/// Only stored here, while Unity sends an Expect: 100-continue header when this is true.
		/// </summary>
		public bool useHttpContinue { get; set; } = true;

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest r = new UnityWebRequest(uri, "POST");
			r.uploadHandler = new UploadHandler();
			// Unity's Post also attaches a download handler, and this stub has none.
			r.uploadHandler.m_Data = formData.data;
			r.uploadHandler.contentType = formData.contentType;
			return r;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			byte[] body = uploadHandler != null ? uploadHandler.m_Data : null;
			string type = uploadHandler != null ? uploadHandler.contentType : null;
			// Each call here starts a new HTTP request, while Unity throws when a request is sent
			// a second time.
			m_Job = new HttpJob(m_Method, m_Url, body, type);
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
			op.m_Request = this;
			return op;
		}

		public bool isDone { get { return m_Job != null && m_Job.done; } }
		public string error
		{
			get
			{
				if (!isDone) return null;
				return m_Job.error ?? m_Job.httpError;
			}
		}

		/// <summary>
		/// Does nothing here, while Unity's Dispose aborts the request and releases its resources.
		/// </summary>
		public void Dispose() { }
	}
}
