namespace Raylib.IO
{
	/// <summary>
	/// Several bits may be set together, so test each with its own mask.
	/// </summary>
	[System.Flags]
	public enum ModemStatus : uint
	{
		CTS = 0x10,
		DSR = 0x20,
		RING = 0x40,
		RLSD = 0x80,
	}
}
