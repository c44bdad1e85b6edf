// Part of the stand-in for the Unity engine: WWW, a real HTTP GET in the background
// (HttpClient with the default system proxy, so http_proxy can point it elsewhere).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		volatile bool done;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			Task.Run(() => Get(url));
		}

		async Task Get(string address)
		{
			try
			{
				using (var client = new HttpClient())
				using (var response = await client.GetAsync(address))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					if (response.IsSuccessStatusCode) data = body;
					else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.Message; }
			finally { done = true; }
		}

		public bool isDone => done;
		/// <summary>Null while running and after success; the reason after a failure or a non-2xx answer.</summary>
		public string error => done ? failure : null;
		public byte[] bytes => done ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
	}
}
