/*
 * Tests the Streams helpers and ExtMemStream against files in a per-test temporary folder. The
 * helpers are round-tripped between byte buffers, streams and files, an Intel HEX file is turned
 * into a memory image, and typed arrays and PRN text matrices are written and read back. The
 * ExtMemStream tests write a mix of typed values, switch byte order part way through, then rewind
 * and read each value back. They check the exact bytes, the round-tripped values and the
 * exceptions raised for out-of-range or truncated input.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Raylib.IO;
using Xunit;

namespace Raylib.Tests
{
    public class StreamsTests : TempFolder
    {

        [Fact]
        public void BinaryBuffersStreamsAndFiles()
        {
            byte[] data = { 1, 2, 3, 250 };
            // The target is pre-filled with 100 bytes, so the check below shows that BufferToFile
            // truncates the file instead of overwriting only its start.
            File.WriteAllBytes(F("a.bin"), new byte[100]);
            Streams.BufferToFile(data, F("a.bin"));
            Assert.Equal(data, Streams.FileToBuffer(F("a.bin")));
            Assert.Equal(data, Streams.FileToMemoryStream(F("a.bin")).ToArray());
            Assert.Equal(data, Streams.FileToExtMemoryStream(F("a.bin")).ToArray());
            // A file that another holds open for reading only can still be read.
            using (new FileStream(F("a.bin"), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal(data, Streams.FileToBuffer(F("a.bin")));
                Assert.Equal(data, Streams.FileToExtMemoryStream(F("a.bin")).ToArray());
            }
            Assert.Equal(data, Streams.StreamToMemoryStream(new MemoryStream(data)).ToArray());
            ExtMemStream ems = Streams.StreamToExtMemoryStream(new MemoryStream(data));
            // The copied stream is left rewound to position 0, ready for reading.
            Assert.Equal(0, ems.Position);
            Assert.Equal(data, ems.ToArray());

            MemoryStream ms = new MemoryStream(data);
            // Even with Position at 3, the whole buffer is written, not just the bytes after the
            // current position.
            ms.Position = 3;
            Streams.MemoryStreamToFile(ms, F("b.bin"));
            Assert.Equal(data, File.ReadAllBytes(F("b.bin")));
            // The two streams are concatenated in argument order: 4 bytes then 1 gives 5.
            Streams.MemoryStreamsToFile(new MemoryStream(data), new MemoryStream(new byte[] { 9 }), F("c.bin"));
            Assert.Equal(new byte[] { 1, 2, 3, 250, 9 }, File.ReadAllBytes(F("c.bin")));
            byte[] big = new byte[10000];
            // A fixed seed keeps the 10000-byte payload the same on every run, and it overwrites
            // c.bin from the previous step.
            new Random(1).NextBytes(big);
            Streams.BufferedMemoryStreamToFile(new MemoryStream(big), F("c.bin"));
            Assert.Equal(big, File.ReadAllBytes(F("c.bin")));
            Streams.StreamToFile(new MemoryStream(data), F("d.bin"));
            Assert.Equal(data, File.ReadAllBytes(F("d.bin")));
        }

        [Fact]
        public void HexFileToMemoryImage()
        {
            File.WriteAllLines(F("fw.hex"), new[] {
                ":0400100001020304E2",
                "; comment",
                ":02000000AABB99",
                ":020000040000FA",
                ":00000001FF" });
            MemoryStream image = Streams.HexFileToMemoryStream(F("fw.hex"));
            byte[] b = image.ToArray();
            // The image length is 0x14 because the highest record puts 4 bytes at offset 0x10. The
            // low record fills offsets 0 and 1.
            Assert.Equal(0x14, b.Length);
            // Offset 2 lies in a gap that no record covers and reads back as 0xFF.
            Assert.Equal(new byte[] { 0xAA, 0xBB, 0xFF }, new[] { b[0], b[1], b[2] });
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, new[] { b[0x10], b[0x11], b[0x12], b[0x13] });
            // Passing a size of 32 gives an image of that length instead of one sized from the
            // records.
            Assert.Equal(32, Streams.HexFileToMemoryStream(F("fw.hex"), 32).Length);
        }

        [Fact]
        public void TypedArraysToAndFromBinaryFiles()
        {
            short[,] m = { { 1, -2, 3 }, { 4, 5, -6 } };
            Streams.WriteBin(F("m.bin"), m);
            // A 2x3 array of shorts holds 6 values of 2 bytes each, which makes 12 bytes with no
            // header.
            Assert.Equal(12, new FileInfo(F("m.bin")).Length);
            short[,] back = new short[2, 3];
            Streams.ReadBin(F("m.bin"), back);
            Assert.Equal(m, back);
            short[] v = new short[2];
            // Reading only two shorts yields 1 and 4, m[0,0] and m[1,0], which shows that the
            // first index varies fastest in the file.
            Streams.ReadBin(F("m.bin"), v);
            Assert.Equal(new short[] { 1, 4 }, v);

            Streams.WriteBin(F("f.bin"), new float[] { 1.5f, -2f });
            Assert.Equal(new[] { 1.5f, -2f }, Streams.FileToExtMemoryStream(F("f.bin")).ReadFloatVector(2));
            Streams.WriteBin(F("i.bin"), new int[,] { { 7 }, { -8 } });
            Assert.Equal(new[] { 7, -8 }, Streams.FileToExtMemoryStream(F("i.bin")).ReadIntVector(2));
            Streams.WriteBin(F("u.bin"), new ushort[] { 65535 });
            Assert.Equal(65535, Streams.FileToExtMemoryStream(F("u.bin")).ReadUshort());
        }

        [Fact]
        public void PrnTextMatrices()
        {
            double[,] d = { { 1.5, 2 }, { 3, 4 }, { 5, 6 } };
            Streams.WRITEPRN(F("d.prn"), d);
            Assert.Equal(new[] { "1.5\t3\t5", "2\t4\t6" }, File.ReadAllLines(F("d.prn")));
            int cols, rows;
            Assert.True(Streams.READPRNgetDimensions(F("d.prn"), out cols, out rows));
            // The dimensions come back as 3 columns and 2 rows, matching the 3x2 array.
            Assert.Equal(new[] { 3, 2 }, new[] { cols, rows });
            Assert.Equal(d, Streams.READPRNtoDouble(F("d.prn")));
            float[,] f = Streams.READPRNtoFloat(F("d.prn"));
            Assert.Equal(5f, f[2, 0]);

            // The extra argument replaces the default tab separator with a space, and the int
            // readers parse that file.
            Streams.WRITEPRN(F("i.prn"), new int[,] { { 1, 2 }, { 3, 4 } }, " ");
            Assert.Equal(new int[,] { { 1, 2 }, { 3, 4 } }, Streams.READPRNtoInt(F("i.prn")));
            Assert.Equal((short)4, Streams.READPRNtoShort(F("i.prn"))[1, 1]);
            Assert.Equal(3u, Streams.READPRNtoUint(F("i.prn"))[1, 0]);
            Assert.Equal((ushort)2, Streams.READPRNtoUshort(F("i.prn"))[0, 1]);

            // Only the first two values are expected back when the file is read into a two-element
            // array.
            Streams.WRITEPRN(F("v.prn"), new float[] { 0.25f, 8f, 9f }, 0, 1);
            float[] v = new float[2];
            Streams.READPRNtoFloat(F("v.prn"), v);
            Assert.Equal(new[] { 0.25f, 8f }, v);

            File.WriteAllText(F("bad.prn"), "1 x\n2 3\n");
            // A token that is not a number makes the whole read return null rather than throw.
            Assert.Null(Streams.READPRNtoInt(F("bad.prn")));
            File.WriteAllText(F("empty.prn"), "\n");
            // A file containing only a line break also gives null.
            Assert.Null(Streams.READPRNtoDouble(F("empty.prn")));
        }

        [Fact]
        public void ExtMemStreamTypedByteOrderAware()
        {
            ExtMemStream s = new ExtMemStream();
            s.WriteShort(0x1234);
            // The first short was written little-endian (0x34, 0x12). From here on, values go
            // big-endian, so 0x01020304 lands as 1, 2, 3, 4.
            s.LittleEndian = false;
            s.WriteInt(0x01020304);
            s.WriteLong(-2L);
            s.WriteDouble(1.25);
            // WriteReverse stores the opposite of the current order: written while big-endian, it
            // is read back as 0xABCD with little-endian order set.
            s.WriteReverse((ushort)0xABCD);
            s.LittleEndian = true;
            s.WriteUint(0xFFFFFFFE);
            s.WriteUlong(0x0102030405060708UL);
            Assert.Equal(new byte[] { 0x34, 0x12, 1, 2, 3, 4 }, s.ToArray().Take(6).ToArray());

            s.Position = 0;
            Assert.Equal(0x1234, s.ReadShort());
            s.LittleEndian = false;
            Assert.Equal(0x01020304, s.ReadInt());
            Assert.Equal(-2L, s.ReadLong());
            Assert.Equal(1.25, s.ReadDouble());
            s.LittleEndian = true;
            Assert.Equal(0xABCD, s.ReadUshort());
            Assert.Equal(0xFFFFFFFEu, s.ReadUint());
            Assert.Equal(0x0102030405060708UL, s.ReadUlong());
            // By default, reading past the end throws ReadBeyondLengthException.
            Assert.Throws<ReadBeyondLengthException>(() => s.ReadByte());
            s.UseReadBeyondException = false;
            // With the flag cleared, reading past the end returns -1 like an ordinary Stream.
            Assert.Equal(-1, s.ReadByte());

            // Over a caller's buffer the indexer and ClearBuffer work on the stream's own bytes.
            byte[] raw = { 9, 1, 2, 3 };
            ExtMemStream part = new ExtMemStream(raw, 1, 3);
            // The indexer counts from the view's offset 1, so part[1] is raw[2] = 2.
            Assert.Equal(2, part[1]);
            // ClearBuffer zeroes only the three bytes in the view, which leaves raw[0] = 9
            // untouched.
            part.ClearBuffer();
            Assert.Equal(new byte[] { 9, 0, 0, 0 }, raw);
        }

        [Fact]
        public void ExtMemStreamStringsDatesAndDrawingTypes()
        {
            ExtMemStream s = new ExtMemStream();
            DateTime t = new DateTime(2024, 5, 17, 13, 45, 30);
            s.WriteStr8("abc");
            // The fixed width of 4 cuts "toolong" to "tool" on write.
            s.WriteStr8("toolong", 4);
            s.WriteStr("Wörter");
            // "xy" is padded to width 4 and reads back without the padding.
            s.WriteStr("xy", 4);
            s.WriteBytes(new byte[] { 5, 6 });
            s.WriteBool16(true);
            s.WriteDateTime(t);
            s.WriteDateTimeShort(t);
            s.WriteDateTimeBCD16(t);
            s.WriteDateTimeBCD8(t);
            s.WriteColor(Color.FromArgb(10, 20, 30, 40));
            s.WritePoint(new Point(3, -4));
            s.WriteRectangleF(new RectangleF(1.5f, 2f, 3f, 4f));
            Guid g = Guid.NewGuid();
            s.WriteGuid(g);

            s.Position = 0;
            Assert.Equal("abc", s.ReadStr8());
            Assert.Equal("tool", s.ReadStr8(4));
            Assert.Equal("Wörter", s.ReadStr());
            Assert.Equal("xy", s.ReadStr(4));
            Assert.Equal(new byte[] { 5, 6 }, s.ReadBytes());
            Assert.True(s.ReadBool16());
            Assert.Equal(t, s.ReadDateTime());
            Assert.Equal(t, s.ReadDateTimeShort());
            Assert.Equal(t, s.ReadDateTimeBCD16());
            Assert.Equal(t, s.ReadDateTimeBCD8());
            Assert.Equal(Color.FromArgb(10, 20, 30, 40).ToArgb(), s.ReadColor().ToArgb());
            Assert.Equal(new Point(3, -4), s.ReadPoint());
            Assert.Equal(new RectangleF(1.5f, 2f, 3f, 4f), s.ReadRectangleF());
            Assert.Equal(g, s.ReadGuid());
            // Each reader consumed exactly as many bytes as its writer produced, so reading ends
            // at the stream's length.
            Assert.Equal(s.Length, s.Position);
        }

        [Fact]
        public void ExtMemStreamBcdRangeAndBadDates()
        {
            Assert.Equal(59, ExtMemStream.BCDtoInt(0x59));
            Assert.Equal(0x45, ExtMemStream.IntToBCD(45));
            // 0x1A has a low nibble above 9, so it is not valid BCD.
            Assert.ThrowsAny<Exception>(() => ExtMemStream.BCDtoInt(0x1A));
            // 80 is rejected even though it has two decimal digits.
            Assert.ThrowsAny<Exception>(() => ExtMemStream.IntToBCD(80));
            ExtMemStream s = new ExtMemStream();
            // With zeros in most fields, the six shorts form no valid date, and ReadDateTimeShort
            // returns DateTime(1, 1, 1) instead of throwing.
            for (int i = 0; i < 6; i++) s.WriteShort((short)(i == 1 ? 13 : 0));
            s.Position = 0;
            Assert.Equal(new DateTime(1, 1, 1), s.ReadDateTimeShort());
            // Writing past the end is refused, reading a length prefix past the end too.
            s.Position = s.Length + 1;
            Assert.ThrowsAny<Exception>(() => s.WriteByte(1));
            s.Clear();
            // A length prefix of 10 with no bytes after it makes ReadBytes fail on the prefix.
            s.WriteInt(10);
            s.Position = 0;
            Assert.Throws<ReadBeyondLengthException>(() => s.ReadBytes());
        }
    }
}
