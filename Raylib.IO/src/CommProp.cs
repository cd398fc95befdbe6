using System.Runtime.InteropServices;

namespace Raylib.IO
{
	/// <summary>
	/// Field order and widths follow the Win32 COMMPROP layout. Reordering or resizing any field
	/// breaks marshalling.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct CommProp
	{
		public ushort PacketLength;
		public ushort PacketVersion;
		public uint ServiceMask;
		public uint Reserved1;
		public uint MaxTxQue;
		public uint MaxRxQue;
		public uint MaxBaud;
		public uint ProviderSubType;
		public uint ProviderCapablities;
		public uint SettableParams;
		public uint SettableBaud;
		public ushort SettableData;
		public ushort SettableStopParity;
		public uint CurrentTxQue;
		public uint CurrentRxQue;
		public uint ProviderSpec1;
		public uint ProviderSpec2;
		/// <summary>
		/// The trailing provider data is variable length, and only its first element is held.
		/// </summary>
		public ushort Data;
	}
}
