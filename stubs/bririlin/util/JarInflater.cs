// Stand-in for the maker's framework (bririlin.unity.util): reads the entries of a JAR (zip)
// archive held in memory.
using System.IO;
using System.IO.Compression;
using java.io;

namespace bririlin.unity.util
{
	public class JarInflater
	{
		private readonly ZipArchive zip_;

		public JarInflater(byte[] jar) { zip_ = new ZipArchive(new MemoryStream(jar), ZipArchiveMode.Read); }

		// The entry's bytes, or null when the archive has no such entry.
		public InputStream GetInputStream(string name)
		{
			ZipArchiveEntry e = zip_.GetEntry(name);
			if (e == null) {
				return null;
			}
			MemoryStream m = new MemoryStream();
			using (Stream s = e.Open()) {
				s.CopyTo(m);
			}
			return new InputStream(m.ToArray());
		}

		public void Close() { zip_.Dispose(); }
	}
}
