// Stand-in for the Unity engine (UnityEngine.WWW): own code written from the game's callers.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// The legacy web request: constructing it starts an HTTP GET of the URL (as given) in the
	/// background. As an IEnumerator whose MoveNext is true until the download ends, `yield return www`
	/// in a coroutine waits for it. A failed request sets error ("404 Not Found", or the network
	/// failure's message); a response body is kept either way.
	/// </summary>
	public class WWW : IEnumerator, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();

		private readonly string m_Url;
		private readonly object m_Lock = new object();
		private volatile bool m_Done;
		private byte[] m_Bytes = new byte[0];
		private string m_Error;

		public WWW(string url)
		{
			m_Url = url;
			Task.Run(() => Download(url));
		}

		private async Task Download(string url)
		{
			byte[] body = new byte[0];
			string error = null;
			try
			{
				using (var response = await s_Client.GetAsync(url).ConfigureAwait(false))
				{
					body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				var inner = e.InnerException ?? e;
				error = string.IsNullOrEmpty(inner.Message) ? e.GetType().Name : inner.Message;
			}
			lock (m_Lock)
			{
				m_Bytes = body ?? new byte[0];
				m_Error = error;
			}
			m_Done = true;
		}

		public string url { get { return m_Url; } }

		public bool isDone { get { return m_Done; } }

		public float progress { get { return m_Done ? 1f : 0f; } }

		/// <summary>Null while downloading and after a success.</summary>
		public string error { get { lock (m_Lock) return m_Error; } }

		/// <summary>The body as UTF-8 text; empty until the download is done.</summary>
		public string text { get { lock (m_Lock) return m_Done ? TextAsset.Decode(m_Bytes) : string.Empty; } }

		public byte[] bytes { get { lock (m_Lock) return m_Done ? (byte[])m_Bytes.Clone() : new byte[0]; } }

		public bool keepWaiting { get { return !m_Done; } }

		public void Dispose() { }

		// ---- IEnumerator: a coroutine yielding this waits, one frame at a time, until it is done ----

		public object Current { get { return null; } }

		public bool MoveNext() { return !m_Done; }

		public void Reset() { }
	}
}
