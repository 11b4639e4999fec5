namespace data
{
	// Balloon text entry; AppData only declares a table of these.
	public class FukidashiData
	{
	}
}
