namespace Assets.Scripts.data
{
	public class MonkeyForBanhao
	{
		// Set once the first run has created record store 0.
		public static bool IsCreateRecordStoreOK;
	}
}
