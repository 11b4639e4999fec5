// Stand-in for the maker's framework (bririlin.unity.ui): one resource pack (images, sprite
// sheets, sounds), a zip of UTF-8 text files, line n describing element n: img.inf "w,h" (a blank
// image); seb.inf a Seb, frames split by "/", each its bounding rectangle "x,y,w,h", then optionally
// ":" and sprites split by ";" ("image,srcX,srcY,w,h,offsetX,offsetY[,flipH,flipV]"); snd.inf a
// sound's name (empty: none). The ctor names the files (null: default, "": none); missing: empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using bririlin.unity.util;
using java.io;

namespace bririlin.unity.ui
{
	public class ResourceManager
	{
		public Image[] img = new Image[0];
		public Seb[] seb = new Seb[0];
		public SoundData[] sound = new SoundData[0];

		private readonly string imgName_, sebName_, sndName_;

		public ResourceManager(string imgInf, string sebInf, string sndInf, string s4, string s5, string s6, string s7)
		{
			imgName_ = imgInf ?? "img.inf";
			sebName_ = sebInf ?? "seb.inf";
			sndName_ = sndInf ?? "snd.inf";
		}
		public ResourceManager(string imgInf, string sebInf) : this(imgInf, sebInf, null, null, null, null, null) { }

		public void Load(string fileName, int flags) { Load(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "res", fileName)), flags); }

		public void Load(byte[] data, int flags)
		{
			JarInflater inf = new JarInflater(data);
			Load(inf, flags);
			inf.Close();
		}

		public void Load(JarInflater inf, int flags)
		{
			List<string> lines = Lines(inf, imgName_);
			img = new Image[lines.Count];
			for (int i = 0; i < img.Length; i++) {
				string[] wh = lines[i].Split(',');
				img[i] = new Image(int.Parse(wh[0]), int.Parse(wh[1]));
			}
			lines = Lines(inf, sebName_);
			seb = new Seb[lines.Count];
			for (int i = 0; i < seb.Length; i++) {
				seb[i] = new Seb(lines[i]);
			}
			lines = Lines(inf, sndName_);
			sound = new SoundData[lines.Count];
			for (int i = 0; i < sound.Length; i++) {
				sound[i] = lines[i].Trim() == "" ? null : new SoundData(lines[i].Trim());
			}
		}

		// The lines of a part, none when it is skipped or not in the pack.
		private static List<string> Lines(JarInflater inf, string name)
		{
			List<string> lines = new List<string>();
			InputStream s = name == "" ? null : inf.GetInputStream(name);
			if (s == null) {
				return lines;
			}
			string text = Encoding.UTF8.GetString(StreamUtil.Read(s)).Replace("\r", "");
			s.Close();
			if (text.EndsWith("\n")) {
				text = text.Substring(0, text.Length - 1);
			}
			if (text != "") {
				lines.AddRange(text.Split('\n'));
			}
			return lines;
		}

		public void Dispose()
		{
			foreach (Image i in img) {
				i.Dispose();
			}
		}

		public void DrawSeb(Graphics g, float x, float y, int sebIndex) { seb[sebIndex].Draw(g, x, y, img); }
		public void DrawSeb(Graphics g, float x, float y, int sebIndex, int frame) { seb[sebIndex].DrawFrame(g, x, y, img, frame); }
	}
}
