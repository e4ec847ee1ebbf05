// Stand-in for the engine's WWW/WWWForm: a real form POST to HTTP_HOST_OVERRIDE's host, else offline (an error at once).
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine {
	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		string body, err;

		public WWW(string url, WWWForm form) {
			var over = Environment.GetEnvironmentVariable("HTTP_HOST_OVERRIDE");
			if (string.IsNullOrEmpty(over)) { err = "Cannot connect to destination host (offline)"; done = true; return; }
			Send(url, over, form);
		}

		async void Send(string url, string over, WWWForm form) {
			try {
				var o = new Uri(over);
				// Scheme, host and port are taken from the override and the path and query from
				// url, while Unity sends the request to url itself.
				var target = new UriBuilder(new Uri(url)) { Scheme = o.Scheme, Host = o.Host, Port = o.Port }.Uri;
				var resp = form != null
					? await client.PostAsync(target, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false)
					: await client.GetAsync(target).ConfigureAwait(false);
				body = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; }
			done = true;
		}

		public string text { get { return done ? body ?? "" : ""; } }
		public string error { get { return done ? err : null; } }
		public override bool keepWaiting { get { return !done; } }
		/// <summary>
		/// Does nothing in this stub, while Unity's Dispose aborts the request.
		/// </summary>
		public void Dispose() { }
	}
}
