using System.Runtime.InteropServices;

namespace Raylib.IO
{
	/// <summary>
	/// Win32 COMSTAT packs the hold bits as bit fields. Here they share one Flags word, tested with
	/// the masks below.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct ComStat
	{
		public const uint fCtsHold = 0x00000001;
		public const uint fDsrHold = 0x00000002;
		public const uint fRlsdHold = 0x00000004;
		public const uint fXoffHold = 0x00000008;
		public const uint fXoffSent = 0x00000010;
		public const uint fEof = 0x00000020;
		public const uint fTxim = 0x00000040;

		public uint Flags;

		public uint cbInQue;

		public uint cbOutQue;
	}
}
