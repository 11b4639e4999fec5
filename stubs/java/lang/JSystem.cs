// Stand-in for the Java layer (java.lang): System's arraycopy, gc and clock, and Thread/Runnable
// as real (background) threads.
using System;
using System.Threading;

namespace java.lang
{
	public static class JSystem
	{
		// Array.Copy copies overlapping ranges as if through a temporary, like arraycopy.
		public static void Arraycopy(Array src, int srcPos, Array dest, int destPos, int length) { Array.Copy(src, srcPos, dest, destPos, length); }
		public static void Gc() { GC.Collect(); }
		public static long CurrentTimeMillis() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
	}

	public interface JRunnable
	{
		void Run();
	}

	public class JThread
	{
		private readonly Thread thread_;

		public JThread(JRunnable r) : this(new ThreadStart(r.Run)) { }
		public JThread(ThreadStart start) { thread_ = new Thread(start) { IsBackground = true }; }
		public void Start() { thread_.Start(); }
		public static void Sleep(int ms) { Thread.Sleep(ms); }
	}
}
