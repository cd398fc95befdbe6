using System.Runtime.InteropServices;

namespace Raylib.IO
{
	[StructLayout (LayoutKind.Sequential)]
	public struct DCB
	{
		/// <summary>
		/// Win32 DCB packs these as bit fields; here they are masks over the single flags word.
		/// </summary>
		public const uint fBinary = 0x00000001;
		public const uint fParity = 0x00000002;
		public const uint fOutxCtsFlow = 0x00000004;
		public const uint fOutxDsrFlow = 0x00000008;
		public const uint fDtrControlEnable = 0x00000010;
		public const uint fDtrControlHandshake = 0x00000020;
		/// <summary>
		/// fDtrControl and fRtsControl span both mode bits, so clear the whole mask before setting
		/// one mode.
		/// </summary>
		public const uint fDtrControl = 0x00000030;
		public const uint fDsrSensitivity = 0x00000040;
		public const uint fTXContinueOnXoff = 0x00000080;
		public const uint fOutX = 0x00000100;
		public const uint fInX = 0x00000200;
		public const uint fErrorChar = 0x00000400;
		public const uint fNull = 0x00000800;
		public const uint fRtsControlEnable = 0x00001000;
		public const uint fRtsControlHandshake = 0x00002000;
		public const uint fRtsControl = 0x00003000;
		public const uint fAbortOnError = 0x00004000;
		/// <summary>
		/// DCBlength must hold the marshalled size of this struct before it is passed to Win32.
		/// </summary>
		public uint DCBlength;
		public uint BaudRate;
		public uint flags;
		public ushort wReserved;
		public ushort XonLim;
		public ushort XoffLim;
		public byte ByteSize;
		public byte Parity;
		public byte StopBits;
		/// <summary>
		/// Under the default ANSI charset each char marshals as one byte, which keeps this layout
		/// aligned.
		/// </summary>
		public char XonChar;
		public char XoffChar;
		public char ErrorChar;
		public char EofChar;
		public char EvtChar;
		public ushort wReserved1;
	}
}
