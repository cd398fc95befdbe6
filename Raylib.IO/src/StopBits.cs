namespace Raylib.IO
{
	/// <summary>
	/// These are Win32 codes, not counts: Two is 2 but OneAndHalf is 1.
	/// </summary>
	public enum StopBits : byte
	{
		One = (byte)0,
		OneAndHalf = (byte)1,
		Two = (byte)2,
	}
}
