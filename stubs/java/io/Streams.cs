// Stand-in for the Java layer (java.io): InputStream and OutputStream, backed by byte arrays
// (ByteArrayInputStream / ByteArrayOutputStream).
using System;
using System.IO;

namespace java.io
{
	public class InputStream
	{
		private readonly byte[] buf_;
		private int pos_;

		public InputStream(byte[] buf) { buf_ = buf; }

		// The next byte 0-255, or -1 at the end.
		public int Read() { return pos_ < buf_.Length ? buf_[pos_++] : -1; }

		// Up to len bytes into b at off; the count read, or -1 at the end.
		public int Read(byte[] b, int off, int len)
		{
			if (pos_ >= buf_.Length) {
				return -1;
			}
			int n = Math.Min(len, buf_.Length - pos_);
			Array.Copy(buf_, pos_, b, off, n);
			pos_ += n;
			return n;
		}

		public void Close() { }
	}

	public class OutputStream
	{
		private readonly MemoryStream buf_ = new MemoryStream();

		// Writes the low 8 bits of b.
		public void Write(int b) { buf_.WriteByte((byte)b); }
		public void Write(byte[] b, int off, int len) { buf_.Write(b, off, len); }
		public byte[] ToByteArray() { return buf_.ToArray(); }
	}
}
