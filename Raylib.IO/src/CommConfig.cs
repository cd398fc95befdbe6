using System.Runtime.InteropServices;

namespace Raylib.IO
{
	[StructLayout (LayoutKind.Sequential)]
	public struct CommConfig
	{
		public uint Size;
		public ushort Version;
		public ushort Reserved;
		public DCB dcb;
		public uint ProviderSubType;
		public uint ProviderOffset;
		public uint ProviderSize;
		/// <summary>
		/// Provider data has variable length, but only one element is marshalled here.
		/// </summary>
		[MarshalAs (UnmanagedType.ByValArray, SizeConst = 1)]
		public ushort[] Data;
	};
}
