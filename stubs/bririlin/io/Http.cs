// Stand-in for the maker's framework (bririlin.unity.io): synchronous HTTP for worker threads,
// keeping the last error (HTTP status, or -1 when no connection was made).
using System;
using System.IO;
using System.Net.Http;

namespace bririlin.unity.io
{
	public static class Http
	{
		private static readonly HttpClient client_ = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		private static int errorCode_;
		private static string errorText_;

		// GET, or POST of post when given; the body, or null on failure.
		public static byte[] Connect(string url, byte[] post, bool flag)
		{
			byte[] body = null;
			int code = 0;
			string text = null;
			try {
				using (HttpRequestMessage req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url)) {
					if (post != null) {
						req.Content = new ByteArrayContent(post);
					}
					using (HttpResponseMessage res = client_.Send(req)) {
						if (res.IsSuccessStatusCode) {
							MemoryStream m = new MemoryStream();
							res.Content.ReadAsStream().CopyTo(m);
							body = m.ToArray();
						} else {
							code = (int)res.StatusCode;
							text = "HTTP " + code + " " + res.ReasonPhrase;
						}
					}
				}
			} catch (Exception e) {
				code = -1;
				text = e.Message;
			}
			errorCode_ = code;
			errorText_ = text;
			return body;
		}

		public static int GetErrorCode() { return errorCode_; }

		// Null when the last call succeeded.
		public static string GetErrorText() { return errorText_; }
	}
}
