using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using bririlin.unity.io;
using bririlin.unity.util;
using java.io;
using Xunit;

namespace Game.Tests
{
	// The record store test sets GAME_DATA, which the program's tests read.
	[Collection("game")]
	public class FrameworkUtilTests
	{
		[Fact]
		public void SplitKeepsEveryField()
		{
			Assert.Equal(new[] { "a", "", "b", "" }, StringUtil.Split("a\t\tb\t", "\t"));
			Assert.Equal(new[] { "" }, StringUtil.Split("", "|"));
			Assert.Equal(new[] { "x", "y" }, StringUtil.Split("x<MANYEN>y", "<MANYEN>", false, false, false));
		}

		[Fact]
		public void ReplaceAndFormat()
		{
			Assert.Equal("A got 5, A again, <2> left", StringUtil.Replace("<0> got <1>, <0> again, <2> left", "A\t5"));
			Assert.Equal("keep <0>", StringUtil.Replace("keep <0>", null));
			Assert.Equal(" 5", StringUtil.FormatString("5", 2, ' '));
			Assert.Equal("5 ", StringUtil.FormatString("5", 2, ' ', prefixSpace: false));
		}

		[Fact]
		public void StreamRoundTrip()
		{
			OutputStream os = new OutputStream();
			StreamUtil.WriteInt(os, -123456789);
			StreamUtil.WriteShort(os, (short)-2);
			StreamUtil.WriteByte(os, (sbyte)-5);
			StreamUtil.WriteLong(os, long.MinValue + 7);
			StreamUtil.WriteFloat(os, 1.5f);
			StreamUtil.WriteString(os, "宇宙 ok");
			byte[] data = os.ToByteArray();
			Assert.Equal(new byte[] { 0xF8, 0xA4, 0x32, 0xEB }, data[0..4]);
			InputStream s = new InputStream(data);
			Assert.Equal(-123456789, StreamUtil.ReadInt(s));
			Assert.Equal(-2, StreamUtil.ReadShort(s));
			Assert.Equal(-5, StreamUtil.ReadByte(s));
			Assert.Equal(long.MinValue + 7, StreamUtil.ReadLong(s));
			Assert.Equal(1.5f, StreamUtil.ReadFloat(s));
			Assert.Equal("宇宙 ok", StreamUtil.ReadString(s));
			Assert.Equal(-1, s.Read());
			Assert.Equal(data, StreamUtil.Read(new InputStream(data)));
		}

		private static Property NewProperty()
		{
			return new Property(new[] { 9 }, new[] { 1, -1 }, new[] { 2L }, new[] { "", "x" }, new[] { 3, 0 });
		}

		[Fact]
		public void PropertySaveLoad()
		{
			Property a = NewProperty();
			a.ints[1] = 42;
			a.lngs[0] = 1L << 40;
			a.strs[0] = "名前";
			a.bins[0][2] = 7;
			a.bins[1] = new byte[] { 1, 2, 3, 4 };
			Property b = NewProperty();
			b.Load(a.Save());
			Assert.Equal(new[] { 1, 42 }, b.ints);
			Assert.Equal(1L << 40, b.lngs[0]);
			Assert.Equal(new[] { "名前", "x" }, b.strs);
			Assert.Equal(new byte[] { 0, 0, 7 }, b.bins[0]);
			Assert.Equal(new byte[] { 1, 2, 3, 4 }, b.bins[1]);

			Property c = NewProperty();
			c.Load(new byte[2048]);
			Assert.Equal(new[] { 1, -1 }, c.ints);
			Assert.Equal(3, c.bins[0].Length);
		}

		[Fact]
		public void RecordStoreFirstRunThenSave()
		{
			string old = Environment.GetEnvironmentVariable("GAME_DATA");
			string dir = Path.Combine(Path.GetTempPath(), "game_data_" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA", dir);
			try {
				Assert.Null(RecordStore.OpenRecordStore(0));
				Assert.Null(RecordStore.ReadRecord(0, 0));

				RecordStore.CreateRecordStore();
				RecordStore store = RecordStore.OpenRecordStore(0);
				store.AddRecord(2048);
				store.AddRecord(16);
				store.SetRecord(0, new byte[] { 5, 6 });
				store.CloseRecordStore();

				store = RecordStore.OpenRecordStore(0);
				Assert.Equal(2, store.GetNumRecords());
				Assert.Equal(new byte[] { 5, 6 }, store.ReadRecord(0));
				Assert.Equal(new byte[16], RecordStore.ReadRecord(0, 1));
				Assert.Null(RecordStore.ReadRecord(0, 2));
				store.RemoveLastRecord();
				Assert.Equal(1, store.GetNumRecords());
			} finally {
				Environment.SetEnvironmentVariable("GAME_DATA", old);
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void JarInflaterReadsEntries()
		{
			MemoryStream m = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(m, ZipArchiveMode.Create, true)) {
				using (StreamWriter w = new StreamWriter(zip.CreateEntry("charas.txt").Open(), new UTF8Encoding(false))) {
					w.Write("a\tb\r\n\r\nc\n");
				}
			}
			JarInflater inf = new JarInflater(m.ToArray());
			try {
				Assert.Equal(new[] { "a\tb", "", "c" }, StringUtil.LoadStringArray(inf, "charas.txt"));
				Assert.Null(inf.GetInputStream("none.txt"));
			} finally {
				inf.Close();
			}
		}

		private static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		[Fact]
		public void HttpReplyAndRefused()
		{
			int port = FreePort();
			using (HttpListener listener = new HttpListener()) {
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				Thread server = new Thread(() => {
					for (int i = 0; i < 2; i++) {
						HttpListenerContext ctx = listener.GetContext();
						string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
						byte[] reply = Encoding.UTF8.GetBytes(ctx.Request.HttpMethod + ":" + ctx.Request.Url.Query + ":" + body);
						ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
						ctx.Response.OutputStream.Write(reply, 0, reply.Length);
						ctx.Response.Close();
					}
				});
				server.Start();
				string url = "http://127.0.0.1:" + port;
				Assert.Equal("POST:?pid=1:save", Encoding.UTF8.GetString(Http.Connect(url + "/?pid=1", Encoding.UTF8.GetBytes("save"), false)));
				Assert.Equal(0, Http.GetErrorCode());
				Assert.Null(Http.Connect(url + "/missing", null, false));
				Assert.Equal(404, Http.GetErrorCode());
				server.Join();
			}

			Assert.Null(Http.Connect("http://127.0.0.1:" + FreePort() + "/", null, false));
			Assert.Equal(-1, Http.GetErrorCode());
			Assert.NotNull(Http.GetErrorText());
		}
	}
}
