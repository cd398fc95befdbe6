namespace Raylib.IO
{
	/// <summary>
	/// These are Win32 codes, not counts: Two is 2 but OneAndHalf is 1.
	/// </summary>
	public enum StopBits : byte
	{
		One = 0,
		OneAndHalf = 1,
		Two = 2,
	}
}
