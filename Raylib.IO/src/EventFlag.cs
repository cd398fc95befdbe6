namespace Raylib.IO
{
	/// <summary>
	/// Bits may be OR'ed into one mask. A reported mask can carry several events at once, so test
	/// each bit separately.
	/// </summary>
	[System.Flags]
	public enum EventFlag : uint
	{
		RxChar = 0x0001 /* Any Character received */,
		RxFlag = 0x0002 /* Received certain character */,
		TxEmpty = 0x0004 /* Transmit Queue Empty */,
		CTS = 0x0008 /* CTS changed state */,
		DSR = 0x0010 /* DSR changed state */,
		RLSD = 0x0020 /* RLSD changed state */,
		Break = 0x0040 /* BREAK received */,
		Error = 0x0080 /* Line status error occurred */,
		Ring = 0x0100 /* Ring signal detected */,
		PrinterError = 0x0200 /* Printer error occured */,
		Rx80Full = 0x0400 /* Receive buffer is 80 percent full */,
		Event1 = 0x0800 /* Provider specific event 1 */,
		Event2 = 0x1000 /* Provider specific event 2 */,
	}
}
