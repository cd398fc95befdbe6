using System;
using System.Runtime.InteropServices;

namespace Raylib.IO
{
	[StructLayout (LayoutKind.Sequential)]
	public struct Overlapped
	{
		/// <summary>
		/// These fields are pointer-sized, so the layout fits both 32- and 64-bit processes.
		/// </summary>
		public UIntPtr Internal;
		public UIntPtr InternalHigh;
		public uint Offset;
		public uint OffsetHigh;
		public System.IntPtr hEvent;
	}
}
