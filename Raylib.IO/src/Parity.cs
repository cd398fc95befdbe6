namespace Raylib.IO
{
	/// <summary>
	/// Values are the Win32 parity codes stored in the byte DCB.Parity.
	/// </summary>
	public enum Parity : byte
	{
		None = 0,
		Odd = 1,
		Even = 2,
		Mark = 3,
		Space = 4,
	}
}
