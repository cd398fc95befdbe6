namespace Raylib.IO
{
	/// <summary>
	/// Values are distinct bits, so abort and clear requests can be OR'ed together.
	/// </summary>
	public enum Purge : uint
	{
		TxAbort = 0x0001,
		RxAbort = 0x0002,
		TxClear = 0x0004,
		RxClear = 0x0008,
	}
}
