// Engine stand-in: Unity's WWW (old download class): a real HTTP GET in the background, yielded on by coroutines until done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction {
		static readonly HttpClient s_Client = new HttpClient();
		volatile bool m_Done;
		string m_Text = "", m_Error;

		public WWW(string url) {
			this.url = url;
			Task.Run(Load);
		}

		async Task Load() {
			try {
				using (HttpResponseMessage r = await s_Client.GetAsync(url)) {
					m_Text = await r.Content.ReadAsStringAsync();
					if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			} catch (Exception e) {
				m_Error = e.Message;
			}
			m_Done = true;
		}

		public string url { get; }
		// Both are read once the download is done; error is null on success.
		public string text => m_Done ? m_Text : "";
		public string error => m_Done ? m_Error : null;
		public override bool keepWaiting => !m_Done;
	}
}
