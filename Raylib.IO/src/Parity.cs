namespace Raylib.IO
{
	/// <summary>
	/// Values are the Win32 parity codes stored in the byte DCB.Parity.
	/// </summary>
	public enum Parity : byte
	{
		None = (byte)0,
		Odd = (byte)1,
		Even = (byte)2,
		Mark = (byte)3,
		Space = (byte)4,
	}
}
