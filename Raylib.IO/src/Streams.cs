using System;
using System.IO;
using System.Management;
using Raylib.Calc;

namespace Raylib.IO
{
	/// <summary>
	/// Summary description for Streams.
	/// </summary>
	public class Streams
	{

		/// <summary>
		/// Write byte buffer to File
		/// </summary>
		public static void BufferToFile(byte[] Buffer,string FileName)
		{
			FileStream fil;

			// Get the File for writing
			if (File.Exists(FileName))
				fil=new FileStream(FileName,FileMode.Truncate);
			else
				fil=new FileStream(FileName,FileMode.Create);
			// The whole buffer is written in one call; an existing file is truncated first, so no
			// old bytes remain past the new end.
			fil.Write(Buffer,0,Buffer.Length);
			fil.Close();
		}

		/// <summary>
		/// Read File to byte buffer.
		/// </summary>
		public static byte[] FileToBuffer(string FileName)
		{
			byte[] Buffer;
			FileStream fil;

			// Read file to memory, must be Int32 to work with .NET architecture
			fil=new System.IO.FileStream(FileName,System.IO.FileMode.Open,System.IO.FileAccess.Read);
			// The cast to Int32 limits files to under 2 GB; a single Read is trusted to fill the
			// whole buffer.
			Buffer=new byte [(Int32)fil.Length];
			fil.Read(Buffer,0,(Int32)fil.Length);
			fil.Close();
			return(Buffer);
		}

		/// <summary>
		/// Convert a File to a MemoryStream
		/// </summary>
		public static System.IO.MemoryStream FileToMemoryStream(string FileName)
		{
			FileStream fileStream;
			MemoryStream memoryStream;

			// Open the file, must be Int32 casting to work with .NET architecture
			fileStream=new System.IO.FileStream(FileName,System.IO.FileMode.Open,System.IO.FileAccess.Read);

			// Pump all the bytes into our memory stream
			memoryStream=new System.IO.MemoryStream((Int32)fileStream.Length);
			// SetLength makes GetBuffer expose Length usable bytes so the file can be read
			// straight into the stream's backing array.
			memoryStream.SetLength((Int32)fileStream.Length);
			fileStream.Read(memoryStream.GetBuffer(),0,(Int32)fileStream.Length);
			fileStream.Close();
			// Rewound so the caller reads from the start.
			memoryStream.Seek(0,System.IO.SeekOrigin.Begin);
			return(memoryStream);
		}

		public static MemoryStream StreamToMemoryStream(Stream stream)
		{
			// Create a memory stream, set the length, and write all the bytes in the source stream
		    MemoryStream memoryStream=new MemoryStream();
			// Pre-sizing avoids regrowth; the byte loop then overwrites from position 0.
			memoryStream.SetLength(stream.Length);
			memoryStream.Position=0;
			// Requires a seekable source since Length is read every pass; the source is closed
			// afterwards, so the caller loses it.
			for (int I=0;I<stream.Length;I++)
		    	memoryStream.WriteByte((byte)stream.ReadByte());					
			stream.Close();
			memoryStream.Position=0;
			return(memoryStream);
		}

		public static ExtMemStream StreamToExtMemoryStream(Stream stream)
		{
			// Create a memory stream, set the length, and write all the bytes in the source stream
		    ExtMemStream memoryStream=new ExtMemStream();
			memoryStream.SetLength(stream.Length);
			memoryStream.Position=0;
			for (int I=0;I<stream.Length;I++)
		    	memoryStream.WriteByte((byte)stream.ReadByte());					
			stream.Close();
			memoryStream.Position=0;
			return(memoryStream);
		}

		/// <summary>
		/// Write all bytes of stream to File
		/// </summary>
		public static void StreamToFile(Stream stream,string FileName)
		{
			FileStream fileStream;

			// Get the File for writing
			if (File.Exists(FileName))
				fileStream=new FileStream(FileName,FileMode.Truncate);
			else
				fileStream=new FileStream(FileName,FileMode.Create);
			// Write out all the bytes in the source stream
			for (int I=0;I<stream.Length;I++)
		    	fileStream.WriteByte((byte)stream.ReadByte());					
			fileStream.Close();
		}

		/// <summary>
		/// Read a File into an ExtMemStream
		/// </summary>
		public static void FileToExtMemoryStream(string FileName,ref ExtMemStream EMS)
		{
			FileStream FS;

			// Open the file, must be Int32 casting to work with .NET architecture
			FS=new System.IO.FileStream(FileName,System.IO.FileMode.Open,System.IO.FileAccess.Read);

			// Pump all the bytes into our memory stream
			EMS.SetLength((Int32)FS.Length);
			// Reads directly into the internal buffer after SetLength, the same pattern as
			// FileToMemoryStream.
			FS.Read(EMS.GetBuffer(),0,(Int32)FS.Length);

			FS.Close();

			// Rewound so the ReadBin callers start at the first value.
			EMS.Position=0;
		}
		/// <summary>
		/// Read a File into a new ExtMemStream
		/// </summary>
		public static ExtMemStream FileToExtMemoryStream(string FileName)
		{
			ExtMemStream EMS=new ExtMemStream();
			// The ref overload fills the given instance, so the new stream is the one returned.
			FileToExtMemoryStream(FileName,ref EMS);
			return(EMS);
		}
		/// <summary>
		/// Write a MemoryStream to File
		/// </summary>
		public static void MemoryStreamToFile(MemoryStream memoryStream,string FileName)
		{
			FileStream fileStream;

			// Seek back to the begining and then write out all the bytes into our file
			memoryStream.Seek(0,System.IO.SeekOrigin.Begin);

			// Get the File for writing
			if (File.Exists(FileName))
				fileStream=new FileStream(FileName,FileMode.Truncate);
			else
				fileStream=new FileStream(FileName,FileMode.Create);
			// Writes exactly Length bytes from position 0, regardless of where the stream was
			// before.
			for (int I=0;I<memoryStream.Length;I++)
		    	fileStream.WriteByte((byte)memoryStream.ReadByte());					
			fileStream.Close();
		}

		/// <summary>
		/// Write a MemoryStream to File using buffered I/O
		/// </summary>
		public static void BufferedMemoryStreamToFile (MemoryStream memoryStream,string FileName) 
		{
			FileStream fileStream;
			byte[] Buffer=new byte [4096];
			Int32 Length;

			// Seek back to the begining and then write out all the bytes into our file
			memoryStream.Seek(0,System.IO.SeekOrigin.Begin);

			// Get the File for writing
			if (File.Exists(FileName))
				fileStream=new FileStream(FileName,FileMode.Truncate);
			else
				fileStream=new FileStream(FileName,FileMode.Create);

			// Read buffers until the stream is exhausted and write each one out
			while ((Length=memoryStream.Read(Buffer,0,Buffer.Length))>0) 
		    	fileStream.Write(Buffer,0,Length);
			fileStream.Close();
		}

		/// <summary>
		/// Copy two Memory Streams to a new binary file
		/// </summary>
		public static void MemoryStreamsToFile(MemoryStream memoryStream1,MemoryStream memoryStream2,string FileName)
		{
			FileStream fileStream;

			// Seek back to the begining and then write out all the bytes into our file
			memoryStream1.Seek(0,System.IO.SeekOrigin.Begin);
			memoryStream2.Seek(0,System.IO.SeekOrigin.Begin);
			// Get the File for writing
			if (File.Exists(FileName))
				fileStream=new FileStream(FileName,FileMode.Truncate);
			else
				fileStream=new FileStream(FileName,FileMode.Create);

			// The first stream's bytes come first, then the second's, concatenated with nothing
			// between.
			for (int I=0;I<memoryStream1.Length;I++)
				fileStream.WriteByte((byte)memoryStream1.ReadByte());					
			for (int I=0;I<memoryStream2.Length;I++)
				fileStream.WriteByte((byte)memoryStream2.ReadByte());					
			fileStream.Close();
		}

		/// <summary>
		/// Parses Intel-style hex records into an image of BufferSize bytes prefilled with 0xff,
		/// the usual erased-flash value, so gaps stay 0xff.
		/// </summary>
		public static MemoryStream HexFileToMemoryStream(string FileName,int BufferSize)
		{
			StreamReader Str=new System.IO.StreamReader(FileName);
			string text;

			int I,BytesToWrite;
			int Adr;
			
			MemoryStream memoryStream=new MemoryStream(BufferSize);
			// The fill also sets the stream length to BufferSize; without it, Seek past the end
			// would leave the gaps zeroed instead.
			for (I=0;I<BufferSize;I++) memoryStream.WriteByte(0xff);
			
			while (Str.Peek()>-1)
			{
				text=Str.ReadLine();
				// A record needs at least ':' + count(2) + address(4) + type(2) = 9 characters, so
				// shorter lines and non-record lines are skipped.
				if ((text.Length>8)&&(text[0]==':'))
				{
					// Characters 1-2 hold the data byte count; zero-length records such as
					// end-of-file are ignored.
					BytesToWrite=Conversions.HexStrToInt(text.Substring(1,2));
					if (BytesToWrite>0 && text.Substring(7,2)=="00")
					{
						// Characters 3-6 hold the 16-bit load address; only data records (type 00
						// at 7-8) are written, so address records do not land at offset 0.
						Adr=Conversions.HexStrToInt(text.Substring(3,4));
						// No extended address records are applied, so addresses are taken as the
						// 16-bit field only, 0 to 65535.
						memoryStream.Seek(Adr,SeekOrigin.Begin);
						for (I=0;I<BytesToWrite;I++)
							memoryStream.WriteByte((byte)Conversions.HexStrToInt(text.Substring(9+I*2,2)));
					}
				}
			}
			Str.Close();
			return(memoryStream);
		}

		/// <summary>
		/// Hex Files memory stream to file
		/// </summary>
		/// <param name="FileName">file name</param>
		/// <returns>memory stream</returns>
		public static MemoryStream HexFileToMemoryStream(string FileName)
		{
			// Two passes over the file: this one only sizes the image, the overload then fills it.
			StreamReader Str=new System.IO.StreamReader(FileName);
			string text;

			int ROMSize=0;
			while (Str.Peek()>-1)
			{
				text=Str.ReadLine();
				if ((text.Length>8)&&(text[0]==':'))
				{
					int BytesToWrite=Conversions.HexStrToInt(text.Substring(1,2));
					if (BytesToWrite>0)
					{
						int Adr=Conversions.HexStrToInt(text.Substring(3,4));
						// Size is the highest end address seen; a record at 0x0100 with 16 bytes
						// needs at least 0x0110 = 272 bytes.
						ROMSize=Math.Max(ROMSize,Adr+BytesToWrite);
					}
				}
			}
			Str.Close();
			// A file with no data records gives ROMSize 0, so the result is an empty stream.
			return(HexFileToMemoryStream(FileName,ROMSize));
		}

		/// <summary>
		/// Write Int16 binary bytes to File
		/// </summary>
		public static void WriteBin(string FileName,Int16[] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=new ExtMemStream();
			for (int I=0;I<Data.Length;I++)
				Str.WriteShort(Data[I]);

			// Finish by writing the file
			MemoryStreamToFile(Str,FileName);
		}
		/// <summary>
		/// Write Int16 binary bytes to File
		/// </summary>
		public static void WriteBin(string FileName,Int16[,] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=new ExtMemStream();
			// Writes column by column: the first index varies fastest, so Data[0,0], Data[1,0],
			// ... come before Data[0,1].
			for (int J=0;J<=Data.GetUpperBound(1);J++)
				for (int I=0;I<=Data.GetUpperBound(0);I++)
					Str.WriteShort(Data[I,J]);
			// Finish by writing the file
			MemoryStreamToFile(Str,FileName);
		}
		/// <summary>
		/// Write UInt16 binary bytes to File
		/// </summary>
		public static void WriteBin(string FileName,UInt16[] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=new ExtMemStream();
			for (int I=0;I<Data.Length;I++)
				Str.WriteUshort(Data[I]);

			// Finish by writing the file
			MemoryStreamToFile(Str,FileName);
		}
		/// <summary>
		/// Write UInt16 binary bytes to File
		/// </summary>
		public static void WriteBin(string FileName,UInt16[,] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=new ExtMemStream();
			for (int J=0;J<=Data.GetUpperBound(1);J++)
				for (int I=0;I<=Data.GetUpperBound(0);I++)
					Str.WriteUshort(Data[I,J]);
			// Finish by writing the file
			MemoryStreamToFile(Str,FileName);
		}
		/// <summary>
		/// Write Int32 binary bytes to File
		/// </summary>
		public static void WriteBin(string FileName,Int32[] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=new ExtMemStream();
			for (int I=0;I<Data.Length;I++)
				Str.WriteInt(Data[I]);

			// Finish by writing the file
			MemoryStreamToFile(Str,FileName);
		}
		/// <summary>
		/// Write Int32 binary bytes to File
		/// </summary>
		public static void WriteBin(string FileName,Int32[,] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=new ExtMemStream();
			for (int J=0;J<=Data.GetUpperBound(1);J++)
				for (int I=0;I<=Data.GetUpperBound(0);I++)
					Str.WriteInt(Data[I,J]);
			// Finish by writing the file
			MemoryStreamToFile(Str,FileName);
		}
		/// <summary>
		/// Write Single float binary bytes to File
		/// </summary>
		public static void WriteBin(string FileName,float[] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=new ExtMemStream();
			for (int I=0;I<Data.Length;I++)
				Str.WriteFloat(Data[I]);

			// Finish by writing the file
			MemoryStreamToFile(Str,FileName);
		}
		/// <summary>
		/// Write Single float binary bytes to File
		/// </summary>
		public static void WriteBin(string FileName,float[,] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=new ExtMemStream();
			for (int J=0;J<=Data.GetUpperBound(1);J++)
				for (int I=0;I<=Data.GetUpperBound(0);I++)
					Str.WriteFloat(Data[I,J]);
			// Finish by writing the file
			MemoryStreamToFile(Str,FileName);
		}
		/// <summary>
		/// Read Int16 binary bytes from File
		/// </summary>
		public static void ReadBin(string FileName,Int16[] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=FileToExtMemoryStream(FileName);
			// Reads Data.Length values regardless of file size; the array decides how much is
			// read.
			for (int I=0;I<Data.Length;I++)
				Data[I]=Str.ReadShort();
		}
		/// <summary>
		/// Read Int16 binary bytes from File
		/// </summary>
		public static void ReadBin(string FileName,Int16[,] Data)
		{
			// Load into a memory stream
			ExtMemStream Str=FileToExtMemoryStream(FileName);
			// Reads back in the same column-major order WriteBin used, so a round trip must use
			// the same array shape.
			for (int J=0;J<=Data.GetUpperBound(1);J++)
				for (int I=0;I<=Data.GetUpperBound(0);I++)
					Data[I,J]=Str.ReadShort();
		}

        /// <summary>
        /// This methods reads all input text and returns dimensions of array.
        /// </summary>
        public static bool READPRNgetDimensions(string FileName, out int Cols, out int Rows)
        {
            string inputtext;
            StreamReader fil = new StreamReader(FileName);
            Rows = 0;
            Cols = 0;
            try
            {
                inputtext = fil.ReadLine();
                // An empty first line means zero rows and zero columns, so the method returns
                // false.
                if (inputtext != "")
                {
                    Rows = 1;
                    bool inToken = false;
                    for (int I = 0; I < inputtext.Length; I++)
                    {
                        // Any character at or below space, including tab, counts as a separator;
                        // Cols counts each switch from separator to non-separator.
                        bool isTokenChar=inputtext[I] > ' ';
                        if (isTokenChar!=inToken)
                        {
                            inToken=isTokenChar;
                            if (isTokenChar) 
                                Cols++;
                        }
                    }
                    // Rows count stops at the first blank line or end of file; later lines are not
                    // counted.
                    while ((inputtext=fil.ReadLine()) != "" && inputtext!=null)
                        Rows++;
                }
            }
            catch
            {
                // Any read failure reports zero dimensions, so the caller sees false rather than
                // an exception.
                Rows = 0;
                Cols = 0;
            }
            fil.Close();
            return Rows > 0 && Cols > 0;
        }

		/// <summary>
		/// This methods reads all input text and returns an array of float.
		/// </summary>
		public static void READPRNtoFloat(string FileName,float[] Result)
        {
            string inputtext;
            int index,idxStart;
            StreamReader fil = new StreamReader(FileName);
            try
            {
                // Reads one value per line, taking only the first whitespace-delimited token of
                // each line; lines must outnumber or equal Result.Length.
                for (int J = 0; J < Result.Length; J++)
                {
                    index = 0;
                    inputtext = fil.ReadLine();
                    idxStart = index;
                    while (idxStart < inputtext.Length && inputtext[idxStart] <= ' ')
                        idxStart++;
                    index = idxStart;
                    while (index < inputtext.Length && inputtext[index] > ' ')
                        index++;
                    // Convert.ToSingle uses the current culture, so the decimal separator in the
                    // file must match it.
                    Result[J] = Convert.ToSingle(inputtext.Substring(idxStart, index - idxStart));
                }
            }
            finally
            {
                fil.Close();
            }
        }

		/// <summary>
		/// This methods reads all input text and returns an array of float.
		/// </summary>
        public static void READPRNtoFloat(string FileName, float[,] Result)
        {
            string inputtext;
            int index, idxStart;
            StreamReader fil = new StreamReader(FileName);
            try
            {
                // Each line J fills Result[*, J]; tokens along the line fill the first index in
                // order.
                for (int J = 0; J <= Result.GetUpperBound(1); J++)
                {
                    index = 0;
                    inputtext = fil.ReadLine();
                    for (int I = 0; I <= Result.GetUpperBound(0); I++)
                    {
                        // The scan resumes at index, where the previous token ended, so tokens are
                        // consumed left to right.
                        idxStart = index;
                        while (idxStart < inputtext.Length && inputtext[idxStart] <= ' ')
                            idxStart++;
                        index = idxStart;
                        while (index < inputtext.Length && inputtext[index] > ' ')
                            index++;
                        // Unparsable or missing tokens are swallowed in this float overload only,
                        // leaving that element unchanged; the other type overloads let the
                        // exception propagate.
                        try
                        {
                            Result[I, J] = Convert.ToSingle(inputtext.Substring(idxStart, index - idxStart));
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
            finally
            {
                fil.Close();
            }
        }
        /// <summary>
        /// Returns a new float array containing data from input text.
        /// </summary>
        public static float[,] READPRNtoFloat(string FileName)
        {
            int Cols, Rows;
            if (!READPRNgetDimensions(FileName, out Cols, out Rows))
                return null;
            // The array is [columns, rows], matching the fillers that take the first index along
            // a line and the second per line.
            float[,] Result = new float[Cols, Rows];
            try
            {
                // Any parse or short-file failure in the filler becomes a null result here.
                READPRNtoFloat(FileName, Result);
            }
            catch
            {
                return null;
            }
            return Result;
        }

		/// <summary>
		/// This methods reads all input text and returns an array of double.
		/// </summary>
        public static void READPRNtoDouble(string FileName,double[] Result)
        {
            string inputtext;
            int index,idxStart;
            StreamReader fil = new StreamReader(FileName);
            try
            {
                for (int J = 0; J < Result.Length; J++)
                {
                    index = 0;
                    inputtext = fil.ReadLine();
                    idxStart = index;
                    while (idxStart < inputtext.Length && inputtext[idxStart] <= ' ')
                        idxStart++;
                    index = idxStart;
                    while (index < inputtext.Length && inputtext[index] > ' ')
                        index++;
                    Result[J] = Convert.ToDouble(inputtext.Substring(idxStart, index - idxStart));
                }
            }
            finally
            {
                fil.Close();
            }
        }

		/// <summary>
		/// This methods reads all input text and returns an array of double.
		/// </summary>
        public static void READPRNtoDouble(string FileName, double[,] Result)
        {
            string inputtext;
            int index, idxStart;
            StreamReader fil = new StreamReader(FileName);
            try
            {
                for (int J = 0; J <= Result.GetUpperBound(1); J++)
                {
                    index = 0;
                    inputtext = fil.ReadLine();
                    for (int I = 0; I <= Result.GetUpperBound(0); I++)
                    {
                        idxStart = index;
                        while (idxStart < inputtext.Length && inputtext[idxStart] <= ' ')
                            idxStart++;
                        index = idxStart;
                        while (index < inputtext.Length && inputtext[index] > ' ')
                            index++;
                        Result[I, J] = Convert.ToDouble(inputtext.Substring(idxStart, index - idxStart));
                    }
                }
            }
            finally
            {
                fil.Close();
            }
        }

        /// <summary>
        /// Returns a new double array containing data from input text.
        /// </summary>
        public static double[,] READPRNtoDouble(string FileName)
        {
            int Cols, Rows;
            if (!READPRNgetDimensions(FileName, out Cols, out Rows))
                return null;
            double[,] Result = new double[Cols, Rows];
            try
            {
                READPRNtoDouble(FileName, Result);
            }
            catch
            {
                return null;
            }
            return Result;
        }

		/// <summary>
		/// This methods reads all input text and returns an array of Int32.
		/// </summary>
        public static void READPRNtoInt(string FileName, int[,] Result)
        {
            string inputtext;
            int index, idxStart;
            StreamReader fil = new StreamReader(FileName);
            try
            {
                for (int J = 0; J <= Result.GetUpperBound(1); J++)
                {
                    index = 0;
                    inputtext = fil.ReadLine();
                    for (int I = 0; I <= Result.GetUpperBound(0); I++)
                    {
                        idxStart = index;
                        while (idxStart < inputtext.Length && inputtext[idxStart] <= ' ')
                            idxStart++;
                        index = idxStart;
                        while (index < inputtext.Length && inputtext[index] > ' ')
                            index++;
                        // Convert.ToInt32 throws on values outside the Int32 range as well as on
                        // non-numeric text.
                        Result[I, J] = Convert.ToInt32(inputtext.Substring(idxStart, index - idxStart));
                    }
                }
            }
            finally
            {
                fil.Close();
            }
        }
        /// <summary>
        /// This is an overloaded version that does not except a parameter of Int32[] arrays.
        /// </summary>
        public static int[,] READPRNtoInt(string FileName)
        {
            int Cols, Rows;
            if (!READPRNgetDimensions(FileName, out Cols, out Rows))
                return null;
            int[,] Result = new int[Cols, Rows];
            try
            {
                READPRNtoInt(FileName, Result);
            }
            catch
            {
                return null;
            }
            return Result;
        }

		/// <summary>
		/// This methods reads all input text and returns an array of UInt32.
		/// </summary>
        public static void READPRNtoUint(string FileName, uint[,] Result)
        {
            string inputtext;
            int index, idxStart;
            StreamReader fil = new StreamReader(FileName);
            try
            {
                for (int J = 0; J <= Result.GetUpperBound(1); J++)
                {
                    index = 0;
                    inputtext = fil.ReadLine();
                    for (int I = 0; I <= Result.GetUpperBound(0); I++)
                    {
                        idxStart = index;
                        while (idxStart < inputtext.Length && inputtext[idxStart] <= ' ')
                            idxStart++;
                        index = idxStart;
                        while (index < inputtext.Length && inputtext[index] > ' ')
                            index++;
                        // Negative values throw here since the target is UInt32.
                        Result[I, J] = Convert.ToUInt32(inputtext.Substring(idxStart, index - idxStart));
                    }
                }
            }
            finally
            {
                fil.Close();
            }
        }
        /// <summary>
        /// This is an overloaded version that does not except a parameter of UInt32[] arrays.
        /// </summary>
        public static uint[,] READPRNtoUint(string FileName)
        {
            int Cols, Rows;
            if (!READPRNgetDimensions(FileName, out Cols, out Rows))
                return null;
            uint[,] Result = new uint[Cols, Rows];
            try
            {
                READPRNtoUint(FileName, Result);
            }
            catch
            {
                return null;
            }
            return Result;
        }

		/// <summary>
		/// This methods reads all input text and returns an array of Int16.
		/// </summary>
        public static void READPRNtoShort(string FileName,short[,] Result)
        {
            string inputtext;
            int index,idxStart;
            StreamReader fil = new StreamReader(FileName);
            try
            {
                for (int J = 0; J <= Result.GetUpperBound(1); J++)
                {
                    index = 0;
                    inputtext = fil.ReadLine();
                    for (int I = 0; I <= Result.GetUpperBound(0); I++)
                    {
                        idxStart = index;
                        while (idxStart < inputtext.Length && inputtext[idxStart] <= ' ')
                            idxStart++;
                        index = idxStart;
                        while (index < inputtext.Length && inputtext[index] > ' ')
                            index++;
                        // Values outside -32768 to 32767 throw OverflowException.
                        Result[I, J] = Convert.ToInt16(inputtext.Substring(idxStart, index - idxStart));
                    }
                }
            }
            finally
            {
                fil.Close();
            }
        }
        /// <summary>
        /// This is an overloaded version that does not except a parameter of short[] arrays.
        /// </summary>
        public static short[,] READPRNtoShort(string FileName)
        {
            int Cols, Rows;
            if (!READPRNgetDimensions(FileName, out Cols, out Rows))
                return null;
            short[,] Result = new short[Cols, Rows];
            try
            {
                READPRNtoShort(FileName, Result);
            }
            catch
            {
                return null;
            }
            return Result;
        }

		/// <summary>
		/// This methods reads all input text and returns an array of UInt16.
		/// </summary>
        public static void READPRNtoUshort(string FileName, ushort[,] Result)
        {
            string inputtext;
            int index, idxStart;
            StreamReader fil = new StreamReader(FileName);
            try
            {
                for (int J = 0; J <= Result.GetUpperBound(1); J++)
                {
                    index = 0;
                    inputtext = fil.ReadLine();
                    for (int I = 0; I <= Result.GetUpperBound(0); I++)
                    {
                        idxStart = index;
                        while (idxStart < inputtext.Length && inputtext[idxStart] <= ' ')
                            idxStart++;
                        index = idxStart;
                        while (index < inputtext.Length && inputtext[index] > ' ')
                            index++;
                        // Values outside 0 to 65535 throw OverflowException.
                        Result[I, J] = Convert.ToUInt16(inputtext.Substring(idxStart, index - idxStart));
                    }
                }
            }
            finally
            {
                fil.Close();
            }
        }
        /// <summary>
        /// This is an overloaded version that does not except a parameter of UInt16[] arrays.
        /// </summary>
        public static ushort[,] READPRNtoUshort(string FileName)
        {
            int Cols, Rows;
            if (!READPRNgetDimensions(FileName, out Cols, out Rows))
                return null;
            ushort[,] Result = new ushort[Cols, Rows];
            try
            {
                READPRNtoUshort(FileName, Result);
            }
            catch
            {
                return null;
            }
            return Result;
        }

		/// <summary>
		/// This methods writes the array of Singles to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, float[] Data) { WRITEPRN(FileName, Data, 0, Data.Length - 1); }

		/// <summary>
		/// This methods writes the array of Singles to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, float[] Data, int StartIdx, int EndIdx)
        {
            // StreamWriter with only a path overwrites any existing file.
            StreamWriter outputfile = new StreamWriter(FileName);
            // Writes one value per line from StartIdx through EndIdx inclusive; EndIdx below
            // StartIdx gives an empty file.
            for (int I = StartIdx; I <= EndIdx; I++)
                outputfile.WriteLine(Data[I].ToString());
            outputfile.Close();
        }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, float[,] Data) { WRITEPRN(FileName, Data, 0, 0,Data.GetUpperBound(0),Data.GetUpperBound(1), "\t"); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, float[,] Data, string Separator) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1), Separator); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, float[,] Data, int X0, int Y0, int X1, int Y1) { WRITEPRN(FileName, Data, X0, Y0, X1, Y1, "\t"); }
		/// <summary>
		/// This methods writes the array of Singles to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, float[,] Data, int X0, int Y0, int X1, int Y1,string Separator)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int J = Y0; J <= Y1; J++)
            {
                int I;
                for (I = X0; I <= X1-1; I++)
                    outputfile.Write(Data[I, J].ToString() + Separator);
                // For a 3x2 array with tab, each line reads "a\tb\tc".
                outputfile.WriteLine(Data[I, J].ToString());
            }
            outputfile.Close();
        }
        /// <summary>
        /// This method writes a 1D array of Double to a text file.
        /// </summary>
        public static void WRITEPRN(string FileName, double[] Data) { WRITEPRN(FileName, Data, 0, Data.Length - 1); }
		/// <summary>
		/// This method writes a 1D array of Double to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, double[] Data, int StartIdx, int EndIdx)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int I = StartIdx; I <= EndIdx; I++)
                outputfile.WriteLine(Data[I].ToString());
            outputfile.Close();
        }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, double[,] Data) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1)); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, double[,] Data, string Separator) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1), Separator); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, double[,] Data, int X0, int Y0, int X1, int Y1) { WRITEPRN(FileName, Data, X0, Y0, X1, Y1, "\t"); }
		/// <summary>
		/// This method writes the array of Double to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, double[,] Data, int X0, int Y0, int X1, int Y1,string Separator)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int J = Y0; J <= Y1; J++)
            {
                int I;
                for (I = X0; I <= X1-1; I++)
                    outputfile.Write(Data[I, J].ToString() + Separator);
                outputfile.WriteLine(Data[I, J].ToString());
            }
            outputfile.Close();
        }
        /// <summary>
        /// This method writes the array of Int32 to a text file.
        /// </summary>
        public static void WRITEPRN(string FileName, int[] Data) { WRITEPRN(FileName, Data, 0, Data.Length - 1); }
		/// <summary>
		/// This method writes the array of Int32 to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, int[] Data, int StartIdx, int EndIdx)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int I = StartIdx; I <= EndIdx; I++)
                outputfile.WriteLine(Data[I].ToString());
            outputfile.Close();
        }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, int[,] Data) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1)); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, int[,] Data, string Separator) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1), Separator); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, int[,] Data, int X0, int Y0, int X1, int Y1) { WRITEPRN(FileName, Data, X0, Y0, X1, Y1, "\t"); }
		/// <summary>
		/// This method writes the array of Int32 to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, int[,] Data, int X0, int Y0, int X1, int Y1,string Separator)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int J = Y0; J <= Y1; J++)
            {
                int I;
                for (I = X0; I <= X1-1; I++)
                    outputfile.Write(Data[I, J].ToString() + Separator);
                outputfile.WriteLine(Data[I, J].ToString());
            }
            outputfile.Close();
        }
        /// <summary>
        /// This method writes the array of UInt32 to a text file.
        /// </summary>
        public static void WRITEPRN(string FileName, uint[] Data) { WRITEPRN(FileName, Data, 0, Data.Length - 1); }
		/// <summary>
		/// This method writes the array of UInt32 to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, uint[] Data, int StartIdx, int EndIdx)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int I = StartIdx; I <= EndIdx; I++)
                outputfile.WriteLine(Data[I].ToString());
            outputfile.Close();
        }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, uint[,] Data) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1)); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, uint[,] Data, string Separator) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1), Separator); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, uint[,] Data, int X0, int Y0, int X1, int Y1) { WRITEPRN(FileName, Data, X0, Y0, X1, Y1, "\t"); }
		/// <summary>
		/// This method writes the array of UInt32 to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, uint[,] Data, int X0, int Y0, int X1, int Y1,string Separator)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int J = Y0; J <= Y1; J++)
            {
                int I;
                for (I = X0; I <= X1-1; I++)
                    outputfile.Write(Data[I, J].ToString() + Separator);
                outputfile.WriteLine(Data[I, J].ToString());
            }
            outputfile.Close();
        }
        /// <summary>
        /// This method writes the array of Int16 to a text file.
        /// </summary>
        public static void WRITEPRN(string FileName, Int16[] Data) { WRITEPRN(FileName, Data, 0, Data.Length - 1); }
		/// <summary>
		/// This method writes the array of Int16 to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, Int16[] Data, int StartIdx, int EndIdx)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int I = StartIdx; I <= EndIdx; I++)
                outputfile.WriteLine(Data[I].ToString());
            outputfile.Close();
        }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, Int16[,] Data) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1)); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, Int16[,] Data, string Separator) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1), Separator); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, Int16[,] Data, int X0, int Y0, int X1, int Y1) { WRITEPRN(FileName, Data, X0, Y0, X1, Y1, "\t"); }
		/// <summary>
		/// This method writes the array of Int16 to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, Int16[,] Data, int X0, int Y0, int X1, int Y1,string Separator)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int J = Y0; J <= Y1; J++)
            {
                int I;
                for (I = X0; I <= X1-1; I++)
                    outputfile.Write(Data[I, J].ToString() + Separator);
                outputfile.WriteLine(Data[I, J].ToString());
            }
            outputfile.Close();
        }
        /// <summary>
        /// This method writes the array of UInt16 to a text file.
        /// </summary>
        public static void WRITEPRN(string FileName, UInt16[] Data) { WRITEPRN(FileName, Data, 0, Data.Length - 1); }
		/// <summary>
		/// This method writes the array of UInt16 to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, UInt16[] Data, int StartIdx, int EndIdx)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int I = StartIdx; I <= EndIdx; I++)
                outputfile.WriteLine(Data[I].ToString());
            outputfile.Close();
        }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, UInt16[,] Data) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1)); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, UInt16[,] Data, string Separator) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1), Separator); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, UInt16[,] Data, int X0, int Y0, int X1, int Y1) { WRITEPRN(FileName, Data, X0, Y0, X1, Y1, "\t"); }
		/// <summary>
		/// This method writes the array of UInt16 to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, UInt16[,] Data, int X0, int Y0, int X1, int Y1,string Separator)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int J = Y0; J <= Y1; J++)
            {
                int I;
                for (I = X0; I <= X1-1; I++)
                    outputfile.Write(Data[I, J].ToString() + Separator);
                outputfile.WriteLine(Data[I, J].ToString());
            }
            outputfile.Close();
        }
        /// <summary>
        /// This method writes the array of bytes to a text file.
        /// </summary>
        public static void WRITEPRN(string FileName, byte[] Data) { WRITEPRN(FileName, Data, 0, Data.Length - 1); }
		/// <summary>
		/// This method writes the array of bytes to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, byte[] Data, int StartIdx, int EndIdx)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int I = StartIdx; I <= EndIdx; I++)
                outputfile.WriteLine(Data[I].ToString());
            outputfile.Close();
        }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, byte[,] Data) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1)); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, byte[,] Data, string Separator) { WRITEPRN(FileName, Data, 0, 0, Data.GetUpperBound(0), Data.GetUpperBound(1), Separator); }
        /// <summary>
        /// This is an overloaded version.
        /// </summary>
        public static void WRITEPRN(string FileName, byte[,] Data, int X0, int Y0, int X1, int Y1) { WRITEPRN(FileName, Data, X0, Y0, X1, Y1, "\t"); }
		/// <summary>
		/// This method writes the array of bytes to a text file.
		/// </summary>
        public static void WRITEPRN(string FileName, byte[,] Data, int X0, int Y0, int X1, int Y1,string Separator)
        {
            StreamWriter outputfile = new StreamWriter(FileName);
            for (int J = Y0; J <= Y1; J++)
            {
                int I;
                for (I = X0; I <= X1-1; I++)
                    outputfile.Write(Data[I, J].ToString() + Separator);
                outputfile.WriteLine(Data[I, J].ToString());
            }
            outputfile.Close();
        }
	}
}
