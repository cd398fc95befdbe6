using System.Runtime.InteropServices;

namespace Raylib.IO
{
	/// <summary>
	/// All times are milliseconds. Total timeout is multiplier × bytes + constant, e.g. 2×100+50 =
	/// 250.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct CommTimeouts
	{
		public uint ReadIntervalTimeout;
		public uint ReadTotalTimeoutMultiplier;
		public uint ReadTotalTimeoutConstant;
		public uint WriteTotalTimeoutMultiplier;
		public uint WriteTotalTimeoutConstant;
	}
}
