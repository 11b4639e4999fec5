// Stand-in for the maker's framework (bririlin.unity.io): record stores as files. Store 0 (saves)
// is one file a record in the folder GAME_DATA (default save/); store 1 is read-only, record n
// being the bundled file res/<AppData.RSFILENAMESS[1][n]>. Records are numbered from 0.
using System;
using System.IO;

namespace bririlin.unity.io
{
	public class RecordStore
	{
		private readonly int store_;

		private RecordStore(int store) { store_ = store; }

		// Read on every call, so the folder may be set any time before use.
		private static string SaveDir()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DATA");
			return string.IsNullOrEmpty(dir) ? "save" : dir;
		}

		// The file of a record, or null past the end of store 1.
		private static string FileOf(int store, int record)
		{
			if (store == 0) {
				return Path.Combine(SaveDir(), record + ".rec");
			}
			string[] names = main.AppData.RSFILENAMESS[1];
			return record >= 0 && record < names.Length ? Path.Combine(AppContext.BaseDirectory, "res", names[record]) : null;
		}

		public static void CreateRecordStore() { Directory.CreateDirectory(SaveDir()); }

		// Null when store 0 was never created (the first run).
		public static RecordStore OpenRecordStore(int store) { return store != 0 || Directory.Exists(SaveDir()) ? new RecordStore(store) : null; }

		// Null when the record does not exist.
		public static byte[] ReadRecord(int store, int record)
		{
			string file = FileOf(store, record);
			return file != null && File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		public byte[] ReadRecord(int record) { return ReadRecord(store_, record); }

		public int GetNumRecords()
		{
			if (store_ != 0) {
				return main.AppData.RSFILENAMESS[1].Length;
			}
			int n = 0;
			while (File.Exists(FileOf(0, n))) {
				n++;
			}
			return n;
		}

		// A zero-filled record of size bytes.
		public void AddRecord(int size) { AddRecord(new byte[size]); }
		public void AddRecord(byte[] data) { SetRecord(GetNumRecords(), data); }
		public void SetRecord(int record, byte[] data) { File.WriteAllBytes(Writable(record), data); }
		public void RemoveLastRecord() { File.Delete(Writable(GetNumRecords() - 1)); }
		public void CloseRecordStore() { }

		private string Writable(int record)
		{
			if (store_ != 0) {
				throw new IOException("record store " + store_ + " is read-only");
			}
			return FileOf(0, record);
		}
	}

	public static class Storage
	{
		// A bundled file of res/ (location 3), or null when missing.
		public static byte[] Read(int location, bool flag, string name)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "res", name);
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}
	}
}
