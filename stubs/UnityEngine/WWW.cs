// Stand-in for UnityEngine.WWW and WWWForm (the Unity engine): real HTTP through HttpClient, run in the background;
// coroutines that yield a WWW resume when it is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's WWW and WWWForm by sending real HTTP requests through one shared
	/// HttpClient, started in the constructor and readable once that task completes.
	/// </summary>
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}
		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent m = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) m.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
			foreach (Tuple<string, byte[], string, string> f in files)
			{
				ByteArrayContent b = new ByteArrayContent(f.Item2);
				b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
				m.Add(b, f.Item1, f.Item3);
			}
			return m;
		}
	}

	public class AssetBundle : Object
	{
		/// <summary>
		/// This stub always returns null, whereas Unity loads the named asset from the bundle.
		/// </summary>
		public Object LoadAsset(string name, Type type) { return null; }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] data = new byte[0];
		string err;
		Texture2D tex;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Fetch(form == null ? new HttpRequestMessage(HttpMethod.Get, url) : new HttpRequestMessage(HttpMethod.Post, url) { Content = form.Content() });
		}
		async Task Fetch(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage r = await client.SendAsync(request))
				{
					data = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text
		{
			get
			{
				if (!isDone) return "";
				bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
				return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
			}
		}
		public Texture2D texture
		{
			get
			{
				if (!isDone) return new Texture2D(8, 8);
				if (tex == null)
				{
					tex = new Texture2D(2, 2);
					if (!tex.LoadImage(data)) tex = new Texture2D(8, 8);  // Unity's "?" image
				}
				return tex;
			}
		}
		/// <summary>
		/// Always null here, unlike Unity, which returns an AssetBundle built from the downloaded
		/// data.
		/// </summary>
		public AssetBundle assetBundle { get { return null; } }
		public void Dispose() { }
	}
}
