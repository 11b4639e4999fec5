// Stand-in for the game's server (HttpListener on loopback): registration (cgi), the self-site
// links and click report, and the save-data upload, as the game's callers parse them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace server
{
	public class Server
	{
		private readonly HttpListener listener_ = new HttpListener();
		private readonly string base_, uploads_;
		private int users_, saves_;

		// One line a request: "regist id=-1 score=0", "click ...", "save FILE" ...
		public readonly List<string> Log = new List<string>();

		// Usage: Server [PORT (8642)] [UPLOAD_FOLDER (uploads)]
		public static void Main(string[] args)
		{
			Server s = new Server(args.Length > 0 ? int.Parse(args[0]) : 8642, args.Length > 1 ? args[1] : "uploads");
			s.Start();
			Console.WriteLine("game server stand-in on " + s.base_ + " (uploads in " + Path.GetFullPath(s.uploads_) + ")");
			Thread.Sleep(Timeout.Infinite);
		}

		public Server(int port, string uploads)
		{
			base_ = "http://127.0.0.1:" + port + "/";
			uploads_ = uploads;
			listener_.Prefixes.Add(base_);
		}

		public void Start()
		{
			listener_.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop() { listener_.Close(); }

		private void Serve()
		{
			while (true) {
				HttpListenerContext c;
				try {
					c = listener_.GetContext();
				} catch (Exception) {
					return;
				}
				try {
					Answer(c);
				} catch (Exception e) {
					Console.Error.WriteLine("[server] " + e.Message);
					c.Response.StatusCode = 500;
				}
				c.Response.Close();
			}
		}

		private void Answer(HttpListenerContext c)
		{
			HttpListenerRequest req = c.Request;
			string path = req.Url.AbsolutePath.TrimStart('/');
			var q = req.QueryString;
			string reply;
			if (path == "cgi" && q["mode"] == "0") {
				// AppData.CgiRegist: accepted, line 1 the new user id (BootForm keeps the lines, reads none)
				reply = "OK\n" + Interlocked.Increment(ref users_) + "\n";
				Add("regist id=" + q["id"] + " score=" + q["score"]);
			} else if (path == "getselfsite") {
				// BootForm.getSelfSite: records id~flag~url joined by '@'; the last one with flag 1 gives the button
				reply = "1~0~" + base_ + "selfsite/1@2~1~" + base_ + "selfsite/2";
				Add("getselfsite pid=" + q["pid"] + " channel=" + q["channel"]);
			} else if (path == "siteclick") {
				reply = "OK";
				Add("click pid=" + q["pid"] + " channel=" + q["channel"] + " roleid=" + q["roleid"] + " buttonid=" + q["buttonid"] + " isclick=" + q["isclick"]);
			} else if (path == "sendsave" && req.HttpMethod == "POST") {
				// AppData.SendSaveData: the body is kept as it came
				Directory.CreateDirectory(uploads_);
				string file = Path.Combine(uploads_, "save" + Interlocked.Increment(ref saves_) + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".dat");
				using (FileStream f = File.Create(file)) {
					req.InputStream.CopyTo(f);
				}
				reply = "OK";
				Add("save " + file);
			} else {
				c.Response.StatusCode = 404;
				Add("404 " + req.Url.PathAndQuery);
				return;
			}
			byte[] r = Encoding.UTF8.GetBytes(reply);
			c.Response.OutputStream.Write(r, 0, r.Length);
		}

		private void Add(string line)
		{
			Console.WriteLine("[server] " + line);
			lock (Log) Log.Add(line);
		}
	}
}
