namespace Raylib.IO
{
	/// <summary>
	/// Values are the data-bit counts themselves, fitting the byte DCB.ByteSize field.
	/// </summary>
	public enum ByteSize : byte
	{
		FiveBits = (byte)5,
		SixBits = (byte)6,
		SevenBits = (byte)7,
		EightBits = (byte)8,
	}
}
