namespace Raylib.IO
{
	/// <summary>
	/// Each value is one action per call, not combinable bits.
	/// </summary>
	public enum Escape : uint
	{
		SetXOFF = 1,
		SetXON = 2,
		SetRTS = 3,
		ClrRTS = 4,
		SetDTR = 5,
		ClrDTR = 6,
		ResetDev = 7,
		SetBreak = 8,
		ClrBreak = 9,
	}
}
