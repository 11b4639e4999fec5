using System;
using System.IO;
using System.Linq;
using System.Threading;
using bririlin.unity.io;
using bririlin.unity.util;
using Xunit;

namespace Game.Tests
{
	// The network jobs against the server stand-in (stubs/server) on a free loopback port.
	[Collection("game")]
	public class NetworkTests : IDisposable
	{
		private readonly string uploads_ = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		private server.Server server_;
		private string base_;

		// The game server at a free port, with the stand-in listening there or nothing.
		private void Serve(bool running)
		{
			int port = Play.FreePort();
			base_ = "http://127.0.0.1:" + port + "/";
			Play.Server = base_;
			Environment.SetEnvironmentVariable("GAME_SERVER", base_);
			if (running) {
				server_ = new server.Server(port, uploads_);
				server_.Start();
			}
		}

		private int Requests(string kind)
		{
			lock (server_.Log) return server_.Log.Count(line => line.StartsWith(kind));
		}

		// The link thread of each boot has fetched and parsed the self-site records.
		private void WaitSelfSite(int boots)
		{
			for (int i = 0; i < 200 && (Requests("getselfsite") < boots || GameDefines.siteArr[1] != "1"); i++) Thread.Sleep(25);
			Thread.Sleep(50);
		}

		public void Dispose()
		{
			server_?.Stop();
			Play.Server = null;
			GameDefines.siteArr = new string[] { "0", "0", "" };
		}

		// After a first boot, the boot form again on the same save with the countdown at its last boot.
		private static main.AppData BootDueToRegister()
		{
			Play.Start();
			Assert.NotNull(Play.Until<form.TitleForm>());
			main.AppData apdat = main.AppData.GetInstance();
			apdat.sysSave_.ints[5] = 1;
			apdat.SaveSystem();
			form.FormManager.GetInstance().ChangeCurrentForm(new form.BootForm(), false);
			return apdat;
		}

		[Fact]
		public void DueBootRegistersThenGoesToTitle()
		{
			Serve(true);
			main.AppData apdat = BootDueToRegister();
			Assert.NotNull(Play.Until<form.TitleForm>());
			Assert.Equal(1, Requests("regist id=-1 score=0"));
			Assert.Equal(30, apdat.sysSave_.ints[5]);
			WaitSelfSite(2);
		}

		[Fact]
		public void RegistrationFailureShowsErrorAndEnds()
		{
			Serve(false);
			main.AppData apdat = BootDueToRegister();
			// the dialog with the connection error; SELECT is read after its first ten frames
			Assert.NotNull(Play.Until<form.SubForm>());
			Play.Frames(11);
			Assert.Contains(new Uri(base_).Authority, Play.Screen());
			Assert.True(apdat.LoadSystem());
			Assert.Equal(0, apdat.sysSave_.ints[5]);
			Play.Key(bririlin.unity.ui.Canvas.SELECT);
			Assert.False(Play.Frames(5));
		}

		[Fact]
		public void SelfSiteRecordsGiveTheButtonAddress()
		{
			Serve(true);
			Play.Start();
			Play.Until<form.TitleForm>();
			WaitSelfSite(1);
			Assert.Equal(new[] { "2", "1", base_ + "selfsite/2" }, GameDefines.siteArr);
			Assert.Equal(base_ + "selfsite/2", GameDefines.ButtonsURL_SelfSite);
		}

		[Fact]
		public void SaveUploadArrivesAtTheServer()
		{
			Serve(true);
			Play.Start();
			Play.Until<form.TitleForm>();
			main.AppData.GetInstance().SendSaveData("ERR[test]", true);
			java.io.InputStream s = new java.io.InputStream(File.ReadAllBytes(Directory.GetFiles(uploads_).Single()));
			Assert.Equal("ERR[test]", StreamUtil.ReadString(s));
			byte[] sys = RecordStore.ReadRecord(0, 0);
			Assert.Equal(sys.Length, StreamUtil.ReadInt(s));
			Assert.Equal(sys, Enumerable.Range(0, sys.Length).Select(i => (byte)s.Read()).ToArray());
			WaitSelfSite(1);
		}
	}
}
