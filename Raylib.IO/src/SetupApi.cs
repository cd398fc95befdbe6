using System;
using System.Runtime.InteropServices;

namespace Raylib.IO
{
	[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SP_DEVICE_INTERFACE_DATA
	{
		/// <summary>
		/// cbSize must equal the marshalled size of this struct before any SetupApi call.
		/// </summary>
		public int cbSize;
		public Guid InterfaceClassGuid;
		public int Flags;
		public IntPtr Reserved;
	}

	[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SP_DEVICE_INTERFACE_DETAIL_DATA
	{
		/// <summary>
		/// Only one character of the path is marshalled, so a longer path must come from a larger
		/// buffer.
		/// </summary>
		public int cbSize;
		// This alone is an Array and this is of size 1
		[MarshalAs (UnmanagedType.ByValTStr, SizeConst = 1)]
		public string DevicePath;
	}

	[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct SP_DEVINFO_DATA
	{
		/// <summary>
		/// Set cbSize to the marshalled size of this struct before use.
		/// </summary>
		public int cbSize;
		public Guid ClassGuid;
		public int DevInst;
		public IntPtr Reserved;
	}
}
