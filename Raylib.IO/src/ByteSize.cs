namespace Raylib.IO
{
	/// <summary>
	/// Values are the data-bit counts themselves, fitting the byte DCB.ByteSize field.
	/// </summary>
	public enum ByteSize : byte
	{
		FiveBits = 5,
		SixBits = 6,
		SevenBits = 7,
		EightBits = 8,
	}
}
