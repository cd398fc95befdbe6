/*
 * Extends MemoryStream into a binary record reader and writer: integers, floats, booleans,
 * strings, BCD and date encodings, GUIDs and drawing structs are split into or built from single
 * bytes through the overridden WriteByte and ReadByte, so their end-of-data checks cover all of
 * them. Byte order follows LittleEndian. The public flags are shared state read on every call, so
 * data must be read back with the same flag values and the same sequence of calls used to write
 * it. Each value advances Position; Clear rewinds to zero, while Set clears and then writes,
 * leaving Position after the value, so it must be reset before reading back.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using Raylib.Calc;

namespace Raylib.IO
 {
	#region Port Exceptions
	/// <summary>
	/// Thrown by ReadByte and ReadBytes when UseReadBeyondException is set and a read would pass
	/// Length.
	/// </summary>
	public class ReadBeyondLengthException: Exception
	{
		public ReadBeyondLengthException(string message) : base(message) {}
	}
	public class NotImplemented: Exception
	{
		public NotImplemented() : base("Not implemented yet!") {}
	}
	public class InvalidFileException: Exception
	{
		public InvalidFileException() : base("Invalid file !") {}
	}
	public class InvalidCalMapException: Exception
	{
		public InvalidCalMapException() : base("Invalid CalMap file.  StructureVersion is missing.") {}
	}
	#endregion

	public class ExtMemStream : MemoryStream
	{
		protected const string READING_BEYOND_COUNT_STR = "Reading ByteBuffer beyond valid number of Bytes!";
		private const string INT_TO_BCD_RANGE_ERR_STR = "Integer to BCD conversion Range Error!";
		private const string BCD_TO_INT_RANGE_ERR_STR = "BCD to Integer conversion Range Error!";

		#region Port Unions
		/// <summary>
		/// Both fields sit at offset 0, so writing one and reading the other reuses the same 32
		/// bits without numeric conversion; ReadFloat and WriteFloat move a float as its IEEE bit
		/// pattern through the integer byte-order code.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		internal struct FloatIntUnion
		{
			[FieldOffset(0)]
			public Int32 asInt;
			[FieldOffset(0)]
			public Single asFloat;
		}

		/// <summary>
		/// The 64-bit counterpart of FloatIntUnion, used by ReadDouble and WriteDouble through
		/// ReadLong and WriteLong.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		internal struct DoubleLongUnion
		{
			[FieldOffset(0)]
			public Int64 asLong;
			[FieldOffset(0)]
			public Double asDouble;
		}
		#endregion

		/// <summary>
		/// Chooses the byte order of every multi-byte read and write; Initialize sets it true, and
		/// the WriteReverse methods flip it for the length of one call.
		/// </summary>
		public Boolean LittleEndian;
		/// <summary>
		/// When false, ReadByte at the end returns the base value -1, which then mixes into
		/// results: a little-endian ReadShort with no bytes left gives -1 + (-1 &lt;&lt; 8) = -257,
		/// and ReadByte8 turns -1 into 255.
		/// </summary>
		public Boolean UseReadBeyondException;
		/// <summary>
		/// When true, fixed-size string readers leave Position just after the terminator instead of
		/// at the field's end, and fixed-size writers stop after the first padding zero, so both
		/// sides must agree on it.
		/// </summary>
		public Boolean IgnoreFixedStringLength;
		/// <summary>
		/// When true, the Short, BCD16 and BCD8 date methods use the 8-byte double form of
		/// WriteDateTime and ReadDateTime instead of their own field layouts.
		/// </summary>
		public Boolean AlwaysMapToWindowsDateTime;

		public Object Tag;

		// Where the stream's data starts in a caller's buffer, for the indexer and ClearBuffer.
		private Int32 origin;

		#region Constructors
		/// <summary>
		/// Growable stream that starts empty.
		/// </summary>
		public ExtMemStream() : base()
		{
			this.Initialize(true);
		}
		/// <summary>
		/// Wraps the caller's array with GetBuffer allowed, which the indexer and ClearBuffer need;
		/// Initialize(false) keeps the existing bytes readable, since Clear would cut Length to 0.
		/// </summary>
		public ExtMemStream(Byte[] buffer) : base(buffer, 0, buffer.Length, true, true)
		{
			this.Initialize(false);
		}
		public ExtMemStream(Int32 capacity) : base(capacity)
		{
			this.Initialize(true);
		}
		public ExtMemStream(Byte[] buffer, Boolean writable) : base(buffer, 0, buffer.Length, writable, true)
		{
			this.Initialize(false);
		}
		/// <summary>
		/// GetBuffer returns the whole array while Position 0 maps to buffer[index], so origin
		/// keeps that offset for the indexer and ClearBuffer.
		/// </summary>
		public ExtMemStream(Byte[] buffer, Int32 index, Int32 count) : base(buffer, index, count, true, true)
		{
			this.origin = index;
			this.Initialize(false);
		}
		public ExtMemStream(Byte[] buffer, Int32 index, Int32 count, Boolean writable) : base(buffer, index, count, writable, true)
		{
			this.origin = index;
			this.Initialize(false);
		}
		#endregion

		/// <summary>
		/// Resets all four flags to their defaults, so calling it later discards any settings a
		/// caller made; clear also empties the stream.
		/// </summary>
		public void Initialize(Boolean clear)
		{
			this.LittleEndian = true;
			this.UseReadBeyondException = true;
			this.IgnoreFixedStringLength = false;
			this.AlwaysMapToWindowsDateTime = false;
			if (clear) this.Clear();
		}

		/// <summary>
		/// Only Position and Length change; the bytes in the underlying array stay as they were,
		/// which is what ClearBuffer adds.
		/// </summary>
		public void Clear()
		{
			this.Position = 0;
			this.SetLength(0);
		}

		/// <summary>
		/// Zeroes the array from origin over the current Length before Clear, because Length is 0
		/// afterwards; with origin 4 and Length 3 it zeroes buffer[4] to buffer[6].
		/// </summary>
		public void ClearBuffer()
		{
			Byte[] Buffer = this.GetBuffer();
			for (int i = 0; i < this.Length; i++)
				Buffer[origin + i] = 0;
			this.Clear();
		}

		/// <summary>
		/// Each Set overload replaces the whole content with one value in the current byte order.
		/// </summary>
		public void Set(Byte data)
		{
			this.Clear();
			this.WriteByte(data);
		}
		public void Set(Int16 data)
		{
			this.Clear();
			this.WriteShort(data);
		}
		public void Set(UInt16 data)
		{
			this.Clear();
			this.WriteUshort(data);
		}
		public void Set(Int32 data)
		{
			this.Clear();
			this.WriteInt(data);
		}
		public void Set(UInt32 data)
		{
			this.Clear();
			this.WriteUint(data);
		}
		public void Set(Byte data0, Byte data1)
		{
			this.Clear();
			this.WriteByte(data0);
			this.WriteByte(data1);
		}
		public void Set(Byte data0, Byte data1, Byte data2)
		{
			this.Clear();
			this.WriteByte(data0);
			this.WriteByte(data1);
			this.WriteByte(data2);
		}
		/// <summary>
		/// Like Set, but in the byte order opposite to LittleEndian.
		/// </summary>
		public void SetReverse(Int16 data)
		{
			this.Clear();
			this.WriteReverse(data);
		}
		public void SetReverse(UInt16 data)
		{
			this.Clear();
			this.WriteReverse(data);
		}
		public void SetReverse(Int32 data)
		{
			this.Clear();
			this.WriteReverse(data);
		}
		public void SetReverse(UInt32 data)
		{
			this.Clear();
			this.WriteReverse(data);
		}

		#region Write Methods
		/// <summary>
		/// Refuses a write when Position has been moved past Length; WritePosition extends Length
		/// first and is the way to write beyond the end.
		/// </summary>
		public override void WriteByte(Byte value)
		{
			if (this.Position > this.Length)
				throw new Exception("Write position beyond Length");
			base.WriteByte(value);
		}
		public void Write(Byte data)
		{
			this.WriteByte(data);
		}

		/// <summary>
		/// Casting to Byte keeps the low 8 bits: 0x1234 is written 34 12 in little-endian and 12 34
		/// in big-endian.
		/// </summary>
		public void WriteShort(Int16 data)
		{
			if (this.LittleEndian)
			{
				this.WriteByte((Byte)(data));
				this.WriteByte((Byte)(data >> 8));
			}
			else
			{
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data));
			}
		}
		public void Write(Int16 data)
		{
			this.WriteShort(data);
		}

		public void WriteUshort(UInt16 data)
		{
			if (this.LittleEndian)
			{
				this.WriteByte((Byte)(data));
				this.WriteByte((Byte)(data >> 8));
			}
			else
			{
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data));
			}
		}
		public void Write(UInt16 data)
		{
			this.WriteUshort(data);
		}

		/// <summary>
		/// Writes only the low three bytes, dropping the top one: 0x01ABCDEF is written EF CD AB in
		/// little-endian.
		/// </summary>
		public void WriteInt24(Int32 data)
		{
			if (this.LittleEndian)
			{
				this.WriteByte((Byte)(data));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data >> 16));
			}
			else
			{
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data));
			}
		}

		public void WriteInt(Int32 data)
		{
			if (this.LittleEndian)
			{
				this.WriteByte((Byte)(data));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 24));
			}
			else
			{
				this.WriteByte((Byte)(data >> 24));
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data));
			}
		}
		public void Write(Int32 data)
		{
			this.WriteInt(data);
		}

		public void WriteUint24(UInt32 data)
		{
			if (this.LittleEndian)
			{
				this.WriteByte((Byte)(data));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data >> 16));
			}
			else
			{
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data));
			}
		}

		public void WriteUint(UInt32 data)
		{
			if (this.LittleEndian)
			{
				this.WriteByte((Byte)(data));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 24));
			}
			else
			{
				this.WriteByte((Byte)(data >> 24));
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data));
			}
		}
		public void Write(UInt32 data)
		{
			this.WriteUint(data);
		}

		public void WriteLong(Int64 data)
		{
			if (this.LittleEndian)
			{
				this.WriteByte((Byte)(data));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 24));
				this.WriteByte((Byte)(data >> 32));
				this.WriteByte((Byte)(data >> 40));
				this.WriteByte((Byte)(data >> 48));
				this.WriteByte((Byte)(data >> 56));
			}
			else
			{
				this.WriteByte((Byte)(data >> 56));
				this.WriteByte((Byte)(data >> 48));
				this.WriteByte((Byte)(data >> 40));
				this.WriteByte((Byte)(data >> 32));
				this.WriteByte((Byte)(data >> 24));
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data));
			}
		}
		public void Write(Int64 data)
		{
			this.WriteLong(data);
		}

		public void WriteUlong(UInt64 data)
		{
			if (this.LittleEndian)
			{
				this.WriteByte((Byte)(data));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 24));
				this.WriteByte((Byte)(data >> 32));
				this.WriteByte((Byte)(data >> 40));
				this.WriteByte((Byte)(data >> 48));
				this.WriteByte((Byte)(data >> 56));
			}
			else
			{
				this.WriteByte((Byte)(data >> 56));
				this.WriteByte((Byte)(data >> 48));
				this.WriteByte((Byte)(data >> 40));
				this.WriteByte((Byte)(data >> 32));
				this.WriteByte((Byte)(data >> 24));
				this.WriteByte((Byte)(data >> 16));
				this.WriteByte((Byte)(data >> 8));
				this.WriteByte((Byte)(data));
			}
		}
		public void Write(UInt64 data)
		{
			this.WriteUlong(data);
		}

		/// <summary>
		/// Writes with the opposite byte order, then flips LittleEndian back so the stream setting
		/// is unchanged after the call.
		/// </summary>
		public void WriteReverse(Int16 data)
		{
			this.LittleEndian = !this.LittleEndian;
			this.Write(data);
			this.LittleEndian = !this.LittleEndian;
		}

		public void WriteReverse(UInt16 data)
		{
			this.LittleEndian = !this.LittleEndian;
			this.Write(data);
			this.LittleEndian = !this.LittleEndian;
		}

		public void WriteReverse(Int32 data)
		{
			this.LittleEndian = !this.LittleEndian;
			this.Write(data);
			this.LittleEndian = !this.LittleEndian;
		}

		public void WriteReverse(UInt32 data)
		{
			this.LittleEndian = !this.LittleEndian;
			this.Write(data);
			this.LittleEndian = !this.LittleEndian;
		}
		#endregion

		#region Read Methods
		/// <summary>
		/// Checks before the base read, so with the flag set a read at Length throws instead of
		/// returning -1.
		/// </summary>
		public override Int32 ReadByte()
		{
			if (this.UseReadBeyondException && (this.Position >= this.Length))
				throw new ReadBeyondLengthException(READING_BEYOND_COUNT_STR);
			return base.ReadByte();
		}

		public Byte ReadByte8()
		{
			return (Byte)(this.ReadByte());
		}

		/// <summary>
		/// C# evaluates operands left to right, so the first call reads the first byte;
		/// little-endian bytes 34 12 give 0x34 + 0x1200 = 0x1234, and FF FF gives 65535, which the
		/// cast turns into -1.
		/// </summary>
		public Int16 ReadShort()
		{
			if (this.LittleEndian)
				return (Int16)(this.ReadByte() + (this.ReadByte() << 8));
			else
				return (Int16)((this.ReadByte() << 8) + this.ReadByte());
		}

		/// <summary>
		/// The array's own length sets how many values are read; the Count overload allocates one
		/// and fills it.
		/// </summary>
		public void ReadShortVector(ref Int16[] Vector)
		{
			for (int i = 0; i < Vector.Length; i++)
				Vector[i] = this.ReadShort();
		}

		public Int16[] ReadShortVector(Int32 Count)
		{
			Int16[] Vector = new Int16[Count];
			this.ReadShortVector(ref Vector);
			return Vector;
		}

		public void WriteShortVector(Int16[] Vector)
		{
			for (int i = 0; i < Vector.Length; i++)
				this.WriteShort(Vector[i]);
		}

		/// <summary>
		/// Column-major order: the first index runs fastest, so a [2,3] matrix is read as
		/// [0,0],[1,0],[0,1],[1,1],[0,2],[1,2]; the matching writer uses the same order.
		/// </summary>
		public void ReadShortMatrix(ref Int16[,] Matrix)
		{
			for (int j = 0; j <= Matrix.GetUpperBound(1); j++)
				for (int i = 0; i <= Matrix.GetUpperBound(0); i++)
					Matrix[i, j] = this.ReadShort();
		}

		public Int16[,] ReadShortMatrix(Int32 Xcount, Int32 Ycount)
		{
			Int16[,] Matrix = new Int16[Xcount, Ycount];
			this.ReadShortMatrix(ref Matrix);
			return Matrix;
		}

		public void WriteShortMatrix(Int16[,] Matrix)
		{
			for (int j = 0; j <= Matrix.GetUpperBound(1); j++)
				for (int i = 0; i <= Matrix.GetUpperBound(0); i++)
					this.WriteShort(Matrix[i, j]);
		}

		public UInt16 ReadUshort()
		{
			if (this.LittleEndian)
				return (UInt16)(this.ReadByte() + (this.ReadByte() << 8));
			else
				return (UInt16)((this.ReadByte() << 8) + this.ReadByte());
		}

		/// <summary>
		/// Sums in int, so a high byte of 0x80 or above shifts into the sign bit and yields the
		/// two's-complement value: FF FF FF FF gives 65535 + 16711680 - 16777216 = -1.
		/// </summary>
		public Int32 ReadInt()
		{
			if (this.LittleEndian)
				return this.ReadByte() + (this.ReadByte() << 8) + (this.ReadByte() << 16) + (this.ReadByte() << 24);
			else
				return (this.ReadByte() << 24) + (this.ReadByte() << 16) + (this.ReadByte() << 8) + this.ReadByte();
		}

		public void ReadIntVector(ref Int32[] Vector)
		{
			for (int i = 0; i < Vector.Length; i++)
				Vector[i] = this.ReadInt();
		}

		public Int32[] ReadIntVector(Int32 Count)
		{
			Int32[] Vector = new Int32[Count];
			this.ReadIntVector(ref Vector);
			return Vector;
		}

		public void WriteIntVector(Int32[] Vector)
		{
			for (int i = 0; i < Vector.Length; i++)
				this.WriteInt(Vector[i]);
		}

		public void ReadIntMatrix(ref Int32[,] Matrix)
		{
			for (int j = 0; j <= Matrix.GetUpperBound(1); j++)
				for (int i = 0; i <= Matrix.GetUpperBound(0); i++)
					Matrix[i, j] = this.ReadInt();
		}

		public Int32[,] ReadIntMatrix(Int32 Xcount, Int32 Ycount)
		{
			Int32[,] Matrix = new Int32[Xcount, Ycount];
			this.ReadIntMatrix(ref Matrix);
			return Matrix;
		}

		public void WriteIntMatrix(Int32[,] Matrix)
		{
			for (int j = 0; j <= Matrix.GetUpperBound(1); j++)
				for (int i = 0; i <= Matrix.GetUpperBound(0); i++)
					this.WriteInt(Matrix[i, j]);
		}

		/// <summary>
		/// Same sum as ReadInt; the cast back to UInt32 restores the unsigned value, so FF FF FF FF
		/// gives 4294967295.
		/// </summary>
		public UInt32 ReadUint()
		{
			if (this.LittleEndian)
				return (UInt32)(this.ReadByte() + (this.ReadByte() << 8) + (this.ReadByte() << 16) + (this.ReadByte() << 24));
			else
				return (UInt32)((this.ReadByte() << 24) + (this.ReadByte() << 16) + (this.ReadByte() << 8) + this.ReadByte());
		}

		/// <summary>
		/// The low half is read unsigned so its top bit does not sign-extend, and the high half is
		/// read signed and shifted by 32; each half follows LittleEndian itself, and big-endian
		/// reads the high half first.
		/// </summary>
		public Int64 ReadLong()
		{
			if (this.LittleEndian)
				return (this.ReadUint() + ((Int64)this.ReadInt() << 32));
			else
				return (((Int64)this.ReadInt() << 32) + this.ReadUint());
		}

		public UInt64 ReadUlong()
		{
			if (this.LittleEndian)
				return (this.ReadUint() + ((UInt64)this.ReadUint() << 32));
			else
				return (((UInt64)this.ReadUint() << 32) + this.ReadUint());
		}

		/// <summary>
		/// Reads a 4-byte length prefix in the current byte order, then that many bytes, matching
		/// WriteBytes; the check runs before allocation, and a negative count makes the array
		/// allocation throw.
		/// </summary>
		public Byte[] ReadBytes()
		{
			int count = this.ReadInt();
			if (this.UseReadBeyondException && (this.Position + count > this.Length))
				throw new ReadBeyondLengthException(READING_BEYOND_COUNT_STR);
			Byte[] ByteArray = new Byte[count];
			this.Read(ByteArray, 0, count);
			return ByteArray;
		}

		public void WriteBytes(Byte[] bytes)
		{
			this.WriteInt(bytes.Length);
			this.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// The result is a separate stream over a new array holding the payload.
		/// </summary>
		public Stream ReadStream()
		{
			return new MemoryStream(this.ReadBytes());
		}

		/// <summary>
		/// A MemoryStream source is copied whole with ToArray, whatever its position; other streams
		/// are asked for Length bytes from their current position, so they should be at their
		/// start.
		/// </summary>
		public void WriteStream(Stream Stream)
		{
			if (Stream is MemoryStream)
				this.WriteBytes(((MemoryStream)Stream).ToArray());
			else
			{
				Byte[] Buffer = new Byte[Stream.Length];
				Stream.Read(Buffer, 0, (int)Stream.Length);
				this.WriteBytes(Buffer);
			}
		}

		/// <summary>
		/// Any nonzero 16-bit value reads as true; WriteBool16 writes only 1 or 0.
		/// </summary>
		public Boolean ReadBool16()
		{
			if (this.ReadShort() == 0)
				return false;
			else
				return true;
		}

		public Boolean ReadBool8()
		{
			if (this.ReadByte() == 0)
				return false;
			else
				return true;
		}

		public void WriteBool16(Boolean data)
		{
			if (data)
				this.Write((Int16)1);
			else
				this.Write((Int16)0);
		}

		public void WriteBool8(Boolean data)
		{
			if (data)
				this.WriteByte((Byte)1);
			else
				this.WriteByte((Byte)0);
		}

		/// <summary>
		/// Reads one byte per character, mapping each byte straight to a char code from 0 to 255,
		/// until a zero byte, which is consumed, or Length; i moves in step with Position, so the
		/// loop stops at the end of data.
		/// </summary>
		public String ReadStr8()
		{
			String Str = "";
			for (long i = this.Position; i < this.Length; i++)
			{
				int Chr = this.ReadByte8();
				if (Chr <= 0) break;
				Str += (char)Chr;
			}
			return Str;
		}

		/// <summary>
		/// Reads a field of size bytes: with size 8 and data 41 42 00 it returns "AB" and leaves
		/// Position at start + 8, or start + 3 when IgnoreFixedStringLength is set.
		/// </summary>
		public String ReadStr8(UInt32 size)
		{
			String Str = "";
			long saveOffset = this.Position + size;
			while (this.Position < saveOffset)
			{
				int Chr = this.ReadByte8();
				if (Chr <= 0) break;
				Str += (char)Chr;
			}
			if (!this.IgnoreFixedStringLength)
				this.Position = saveOffset;
			return Str;
		}

		/// <summary>
		/// Writes the low byte of each char, so chars above 255 lose their high byte, then a zero
		/// terminator; a null string writes only the terminator.
		/// </summary>
		public void WriteStr8(String s)
		{
			if (s != null)
			{
				for (int i = 0; i < s.Length; i++)
					this.WriteByte((Byte)s[i]);
			}
			this.WriteByte((Byte)0);
		}

		/// <summary>
		/// Writes exactly size bytes: "AB" with size 5 gives 41 42 00 00 00, or 41 42 00 when
		/// IgnoreFixedStringLength is set, and a longer string is cut with no terminator; a null s
		/// throws on s.Length.
		/// </summary>
		public void WriteStr8(String s, UInt32 size)
		{
			for (UInt32 i = 0; i < size; i++)
			{
				if (i < s.Length)
					this.WriteByte((Byte)s[(int)i]);
				else
				{
					this.WriteByte((Byte)0);
					if (this.IgnoreFixedStringLength)
						return;
				}
			}
		}

		/// <summary>
		/// Reads 16-bit code units in the current byte order until a zero unit or Length; with an
		/// odd number of bytes left, the last unit's second byte lies past Length.
		/// </summary>
		public String ReadStr()
		{
			String Str = "";
			for (long i = this.Position; i < this.Length; i += 2)
			{
				UInt16 Chr = this.ReadUshort();
				if (Chr <= 0) break;
				Str += (char)Chr;
			}
			return Str;
		}

		/// <summary>
		/// Like ReadStr, but codes below 32 are written as their two hex digits in brackets, so
		/// 0x0D becomes "[0D]".
		/// </summary>
		public String ReadStrCtrlToHex()
		{
			String Str = "";
			for (long i = this.Position; i < this.Length; i += 2)
			{
				UInt16 Chr = this.ReadUshort();
				if (Chr == 0) break;
				if (Chr < 32) Str += '[' + Chr.ToString("X2") + ']';
				else Str += (char)Chr;
			}
			return Str;
		}

		/// <summary>
		/// Each char becomes one 16-bit unit followed by a zero unit; ReadFont depends on this
		/// form.
		/// </summary>
		public void WriteStr(String s)
		{
			if (s != null)
			{
				for (int i = 0; i < s.Length; i++)
					this.Write((UInt16)s[i]);
			}
			this.Write((UInt16)0);
		}

		/// <summary>
		/// size counts characters, so the field spans 2 * size bytes.
		/// </summary>
		public String ReadStr(UInt32 size)
		{
			String Str = "";
			long saveOffset = this.Position + (2u * size);
			while (this.Position < saveOffset)
			{
				UInt16 Chr = this.ReadUshort();
				if (Chr == 0) break;
				Str += (char)Chr;
			}
			if (!this.IgnoreFixedStringLength)
				this.Position = saveOffset;
			return Str;
		}

		public String ReadStrCtrlToHex(UInt32 size)
		{
			String Str = "";
			long saveOffset = this.Position + (2u * size);
			while (this.Position < saveOffset)
			{
				UInt16 Chr = this.ReadUshort();
				if (Chr == 0) break;
				if (Chr < 32) Str += '[' + Chr.ToString("X2") + ']';
				else Str += (char)Chr;
			}
			if (!this.IgnoreFixedStringLength)
				this.Position = saveOffset;
			return Str;
		}
		
		public void WriteStr(String s, UInt32 size)
		{
			for (UInt32 i = 0; i < size; i++)
			{
				if (i < s.Length)
					this.Write((UInt16)s[(int)i]);
				else
				{
					this.Write((UInt16)0);
					if (this.IgnoreFixedStringLength)
						return;
				}
			}
		}

		/// <summary>
		/// Stored as the 8-byte double from Conversions.DateTimeToDouble; Write(DateTime) uses the
		/// same encoding.
		/// </summary>
		public void WriteDateTime(DateTime dateTime)
		{
			this.WriteDouble(Conversions.DateTimeToDouble(dateTime));
		}
		public void Write(DateTime dateTime)
		{
			this.WriteDouble(Conversions.DateTimeToDouble(dateTime));
		}

		public DateTime ReadDateTime()
		{
			return Conversions.DoubleToDateTime(this.ReadDouble());
		}

		/// <summary>
		/// Six Int16 fields: year, month, day, hour, minute, second. A year below 1900, such as 5,
		/// is read as 5 + 2000, and a month or day of 0 becomes 1. Any failure, including an
		/// invalid date or a read past Length, returns DateTime(1,1,1) with the fields already read
		/// still consumed.
		/// </summary>
		public DateTime ReadDateTimeShort()
		{
			if (this.AlwaysMapToWindowsDateTime)
				return this.ReadDateTime();
			try
			{
				int year = this.ReadShort();
				if (year < 1900)
					year = year + 2000;
				int month = Math.Max(this.ReadShort(), (Int16)1);
				int day = Math.Max(this.ReadShort(), (Int16)1);
				int hour = this.ReadShort();
				int minute = this.ReadShort();
				int second = this.ReadShort();
				return new DateTime(year, month, day, hour, minute, second);
			}
			catch
			{
				return new DateTime(1, 1, 1);
			}
		}

		/// <summary>
		/// Writes the full year, 12 bytes in all.
		/// </summary>
		public void WriteDateTimeShort(DateTime dateTime)
		{
			if (this.AlwaysMapToWindowsDateTime)
				this.Write(dateTime);
			else
			{
				this.Write((Int16)dateTime.Year);
				this.Write((Int16)dateTime.Month);
				this.Write((Int16)dateTime.Day);
				this.Write((Int16)dateTime.Hour);
				this.Write((Int16)dateTime.Minute);
				this.Write((Int16)dateTime.Second);
			}
		}

		/// <summary>
		/// The mask 0xFF80 rejects anything above 0x7F or negative, and the low-digit check rejects
		/// nibbles above 9, so only 0 to 79 pass: 0x59 gives 5 * 10 + 9 = 59, while 0x1A and 0x80
		/// throw.
		/// </summary>
		public static Int32 BCDtoInt(Int16 bcd)
		{
			if (((bcd & 0x000F) > 9) || ((bcd & 0xFF80) != 0))
				throw new Exception(BCD_TO_INT_RANGE_ERR_STR);

			return ((bcd >> 4) * 10) + (bcd & 0x000F);
		}

		/// <summary>
		/// Accepts only 0 to 79, the range BCDtoInt reads back: 45 gives (4 &lt;&lt; 4) + 5 = 0x45.
		/// </summary>
		public static Int16 IntToBCD(Int32 i)
		{
			if (i > 79 || i < 0)
				throw new Exception(INT_TO_BCD_RANGE_ERR_STR);

			return (Int16)(((i / 10) << 4) + (i % 10));
		}

		/// <summary>
		/// Six 16-bit BCD fields with a two-digit year added to 2000, so years 2000 to 2079 only; a
		/// field BCDtoInt rejects ends in DateTime(1,1,1).
		/// </summary>
		public DateTime ReadDateTimeBCD16()
		{
			if (this.AlwaysMapToWindowsDateTime)
				return this.ReadDateTime();
			try
			{
				int year = BCDtoInt(this.ReadShort());
				int month = Math.Max(BCDtoInt(this.ReadShort()), 1);
				int day = Math.Max(BCDtoInt(this.ReadShort()), 1);
				int hour = BCDtoInt(this.ReadShort());
				int minute = BCDtoInt(this.ReadShort());
				int second = BCDtoInt(this.ReadShort());
				return new DateTime(year + 2000, month, day, hour, minute, second);
			}
			catch
			{
				return new DateTime(1, 1, 1);
			}
		}

		/// <summary>
		/// Writes Year % 100; a remainder of 80 or more makes IntToBCD throw, and nothing here
		/// catches it.
		/// </summary>
		public void WriteDateTimeBCD16(DateTime dateTime)
		{
			if (this.AlwaysMapToWindowsDateTime)
				this.Write(dateTime);
			else
			{
				this.Write(IntToBCD(dateTime.Year % 100));
				this.Write(IntToBCD(dateTime.Month));
				this.Write(IntToBCD(dateTime.Day));
				this.Write(IntToBCD(dateTime.Hour));
				this.Write(IntToBCD(dateTime.Minute));
				this.Write(IntToBCD(dateTime.Second));
			}
		}

		/// <summary>
		/// One BCD byte per field, six bytes in all, with the same year limit as
		/// WriteDateTimeBCD16.
		/// </summary>
		public void WriteDateTimeBCD8(DateTime dateTime)
		{
			if (this.AlwaysMapToWindowsDateTime)
				this.Write(dateTime);
			else
			{
				this.Write((Byte)IntToBCD(dateTime.Year % 100));
				this.Write((Byte)IntToBCD(dateTime.Month));
				this.Write((Byte)IntToBCD(dateTime.Day));
				this.Write((Byte)IntToBCD(dateTime.Hour));
				this.Write((Byte)IntToBCD(dateTime.Minute));
				this.Write((Byte)IntToBCD(dateTime.Second));
			}
		}

		/// <summary>
		/// With UseReadBeyondException off, a missing byte comes back as -1 and is cast to 255,
		/// which BCDtoInt rejects, so the result is DateTime(1,1,1).
		/// </summary>
		public DateTime ReadDateTimeBCD8()
		{
			if (this.AlwaysMapToWindowsDateTime)
				return this.ReadDateTime();
			try
			{
				int year = BCDtoInt((Byte)this.ReadByte());
				int month = Math.Max(BCDtoInt((Byte)this.ReadByte()), 1);
				int day = Math.Max(BCDtoInt((Byte)this.ReadByte()), 1);
				int hour = BCDtoInt((Byte)this.ReadByte());
				int minute = BCDtoInt((Byte)this.ReadByte());
				int second = BCDtoInt((Byte)this.ReadByte());
				return new DateTime(year + 2000, month, day, hour, minute, second);
			}
			catch
			{
				return new DateTime(1, 1, 1);
			}
		}

		/// <summary>
		/// Reads 4 bytes as an int in the current byte order and reinterprets the bits:
		/// little-endian 00 00 80 3F is 0x3F800000, which is 1.0f.
		/// </summary>
		public Single ReadFloat()
		{
			FloatIntUnion u = new FloatIntUnion();
			u.asFloat = 0f;
			u.asInt = this.ReadInt();
			return u.asFloat;
		}

		public void WriteFloat(Single x)
		{
			FloatIntUnion u = new FloatIntUnion();
			u.asInt = 0;
			u.asFloat = x;
			this.Write(u.asInt);
		}
		public void Write(Single x)
		{
			this.WriteFloat(x);
		}

		public void ReadFloatVector(ref Single[] Vector)
		{
			for (int i = 0; i < Vector.Length; i++)
				Vector[i] = this.ReadFloat();
		}

		public Single[] ReadFloatVector(Int32 Count)
		{
			Single[] Vector = new Single[Count];
			this.ReadFloatVector(ref Vector);
			return Vector;
		}

		public void WriteFloatVector(Single[] Vector)
		{
			for (int i = 0; i < Vector.Length; i++)
				this.WriteFloat(Vector[i]);
		}

		public void ReadFloatMatrix(ref Single[,] Matrix)
		{
			for (int j = 0; j <= Matrix.GetUpperBound(1); j++)
				for (int i = 0; i <= Matrix.GetUpperBound(0); i++)
					Matrix[i, j] = this.ReadFloat();
		}

		public Single[,] ReadFloatMatrix(Int32 Xcount, Int32 Ycount)
		{
			Single[,] Matrix = new Single[Xcount, Ycount];
			this.ReadFloatMatrix(ref Matrix);
			return Matrix;
		}

		public void WriteFloatMatrix(Single[,] Matrix)
		{
			for (int j = 0; j <= Matrix.GetUpperBound(1); j++)
				for (int i = 0; i <= Matrix.GetUpperBound(0); i++)
					this.WriteFloat(Matrix[i, j]);
		}

		/// <summary>
		/// Reads 8 bytes through ReadLong and reinterprets the bits as a double.
		/// </summary>
		public Double ReadDouble()
		{
			DoubleLongUnion u = new DoubleLongUnion();
			u.asDouble = 0;
			u.asLong = this.ReadLong();
			return u.asDouble;
		}

		public void WriteDouble(Double x)
		{
			DoubleLongUnion u = new DoubleLongUnion();
			u.asLong = 0;
			u.asDouble = x;
			this.Write(u.asLong);
		}
		public void Write(Double x)
		{
			this.WriteDouble(x);
		}

		public void ReadDoubleVector(ref Double[] Vector)
		{
			for (int i = 0; i < Vector.Length; i++)
				Vector[i] = this.ReadDouble();
		}

		public Double[] ReadDoubleVector(Int32 Count)
		{
			Double[] Vector = new Double[Count];
			this.ReadDoubleVector(ref Vector);
			return Vector;
		}

		public void WriteDoubleVector(Double[] Vector)
		{
			for (int i = 0; i < Vector.Length; i++)
				this.WriteDouble(Vector[i]);
		}

		public void ReadDoubleMatrix(ref Double[,] Matrix)
		{
			for (int j = 0; j <= Matrix.GetUpperBound(1); j++)
				for (int i = 0; i <= Matrix.GetUpperBound(0); i++)
					Matrix[i, j] = this.ReadDouble();
		}

		public Double[,] ReadDoubleMatrix(Int32 Xcount, Int32 Ycount)
		{
			Double[,] Matrix = new Double[Xcount, Ycount];
			this.ReadDoubleMatrix(ref Matrix);
			return Matrix;
		}

		public void WriteDoubleMatrix(Double[,] Matrix)
		{
			for (int j = 0; j <= Matrix.GetUpperBound(1); j++)
				for (int i = 0; i <= Matrix.GetUpperBound(0); i++)
					this.WriteDouble(Matrix[i, j]);
		}

		/// <summary>
		/// Stored as the packed ARGB int, so opaque red 0xFFFF0000 goes through WriteInt as a
		/// negative int.
		/// </summary>
		public void WriteColor(Color color)
		{
			this.WriteInt(color.ToArgb());
		}

		public Color ReadColor()
		{
			return Color.FromArgb(this.ReadInt());
		}

		/// <summary>
		/// Writes family name, size and style in the order ReadFont reads them; the Font's Unit is
		/// not written, so ReadFont builds the font from name, size and style only.
		/// </summary>
		public void WriteFont(System.Drawing.Font font)
		{
			this.WriteStr(font.FontFamily.Name);
			this.WriteFloat(font.Size);
			this.WriteInt((int)font.Style);
		}

		public System.Drawing.Font ReadFont()
		{
			String name = this.ReadStr();
			Single size = this.ReadFloat();
			System.Drawing.FontStyle style = (System.Drawing.FontStyle)this.ReadInt();
			return new System.Drawing.Font(name, size, style);
		}

		/// <summary>
		/// The 16 bytes from ToByteArray are written as is, whatever LittleEndian says; ReadGuid
		/// rebuilds from the same order.
		/// </summary>
		public void WriteGuid(Guid guid)
		{
			Byte[] bytes = guid.ToByteArray();
			for (int i = 0; i < bytes.Length; i++)
				this.WriteByte(bytes[i]);
		}

		public Guid ReadGuid()
		{
			Byte[] bytes = new Byte[16];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = (Byte)this.ReadByte();
			return new Guid(bytes);
		}

		public void WritePoint(Point point)
		{
			this.WriteInt(point.X);
			this.WriteInt(point.Y);
		}

		public Point ReadPoint()
		{
			int X = this.ReadInt();
			int Y = this.ReadInt();
			return new Point(X, Y);
		}

		public void WritePointF(PointF point)
		{
			this.WriteFloat(point.X);
			this.WriteFloat(point.Y);
		}

		public PointF ReadPointF()
		{
			Single X = this.ReadFloat();
			Single Y = this.ReadFloat();
			return new PointF(X, Y);
		}

		/// <summary>
		/// Four ints in X, Y, Width, Height order, matched by ReadRectangle.
		/// </summary>
		public void WriteRectangle(Rectangle rect)
		{
			this.WriteInt(rect.X);
			this.WriteInt(rect.Y);
			this.WriteInt(rect.Width);
			this.WriteInt(rect.Height);
		}

		public Rectangle ReadRectangle()
		{
			int X = this.ReadInt();
			int Y = this.ReadInt();
			int Width = this.ReadInt();
			int Height = this.ReadInt();
			return new Rectangle(X, Y, Width, Height);
		}

		public void WriteRectangleF(RectangleF rect)
		{
			this.WriteFloat(rect.X);
			this.WriteFloat(rect.Y);
			this.WriteFloat(rect.Width);
			this.WriteFloat(rect.Height);
		}

		public RectangleF ReadRectangleF()
		{
			Single X = this.ReadFloat();
			Single Y = this.ReadFloat();
			Single Width = this.ReadFloat();
			Single Height = this.ReadFloat();
			return new RectangleF(X, Y, Width, Height);
		}
		#endregion

		#region Port Methods
		/// <summary>
		/// Setting a position past the end also extends Length to it, so the next WriteByte passes
		/// its Position check.
		/// </summary>
		public long WritePosition
		{
			get { return (this.Position); }
			set 
			{
				this.Position = value;
				if (this.Position > this.Length)
					this.SetLength(this.Position);
			}
		}

		/// <summary>
		/// Reaches the underlying array directly at origin + idx, ignoring Position and Length; an
		/// index past the array's end throws.
		/// </summary>
		public byte this[Int32 idx]
		{
			get { return this.GetBuffer()[origin + idx]; }
			set { this.GetBuffer()[origin + idx] = value; }
		}
		/// <summary>
		/// int plus uint is computed as long here, and arrays accept a long index.
		/// </summary>
		public byte this[UInt32 idx]
		{
			get { return this.GetBuffer()[origin + idx]; }
			set { this.GetBuffer()[origin + idx] = value; }
		}
		#endregion
	}
}
