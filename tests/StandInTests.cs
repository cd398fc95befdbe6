/*
 * Tests the IniFile, Files and WaveFile helpers against real files in a per-test temporary folder.
 * The INI tests write typed values and then check both the values read back and the exact text
 * left on disk. The disk-space test compares the helpers' results with DriveInfo figures. The
 * sound test builds a silent WAV clip on the spot and times how long playback takes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Text;
using Raylib.IO;
using Xunit;

namespace Raylib.Tests
{
    /// <summary>
    /// Inherits from TempFolder, so F(name) resolves into a fresh directory that xUnit's Dispose
    /// call removes after each test.
    /// </summary>
    public class StandInTests : TempFolder
    {

        [Fact]
        public void IniFileTypedReadWrite()
        {
            // The file is seeded with a comment, a blank line and an existing section so that the
            // exact-text assertion below can show they survive the writes.
            File.WriteAllLines(F("a.ini"), new[] { "; settings", "[Other]", "x = 1", "", "[Main]", "Keep=yes" });
            IniFile ini = new IniFile(F("a.ini"));
            ini.WriteInt("Main", "Count", -3);
            ini.WriteBool("Main", "On", true);
            ini.WriteDouble("Main", "Gain", 1.25);
            ini.WriteDecimal("Main", "Price", 9.5m);
            ini.WriteUlong("New", "Big", ulong.MaxValue);
            // This overwrites the -3 written above in place, so Count keeps its position inside
            // [Main] rather than appearing twice.
            ini.WriteString("Main", "Count", "7");
            Assert.Equal(7, ini.ReadInt("Main", "Count", 0));
            Assert.True(ini.ReadBool("Main", "On", false));
            Assert.Equal(1.25, ini.ReadDouble("Main", "Gain", 0));
            Assert.Equal(9.5m, ini.ReadDecimal("Main", "Price", 0));
            Assert.Equal(ulong.MaxValue, ini.ReadUlong("New", "Big"));
            // Section and key lookup ignore case, and the spaces around "=" in "x = 1" are trimmed
            // from the value.
            Assert.Equal("1", ini.ReadString("other", "X"));
            // New keys are appended after the last line of their section, and the unknown section
            // [New] is appended at the end of the file. The bool is stored as 1, and the decimal
            // and double values keep their short text form.
            Assert.Equal(new[] { "; settings", "[Other]", "x = 1", "", "[Main]", "Keep=yes", "Count=7", "On=1", "Gain=1.25", "Price=9.5", "[New]", "Big=18446744073709551615" },
                File.ReadAllLines(F("a.ini")));
        }

        [Fact]
        public void IniFileDefaultsEmptyValuesCutsAndRemovals()
        {
            IniFile ini = new IniFile(F("b.ini"));
            Assert.Equal("def", ini.ReadString("Main", "Missing", "def"));
            Assert.Equal(5, ini.ReadInt("Main", "Missing", 5));
            ini.WriteString("Main", "Empty", "");
            Assert.Equal("", ini.ReadString("Main", "Empty", "def"));
            // An empty value is returned as "" instead of the default, so ReadInt parses "" and
            // throws rather than falling back to 5.
            Assert.Throws<FormatException>(() => ini.ReadInt("Main", "Empty", 5));
            ini.WriteString("Main", "Long", new string('v', 1500));
            // A 1500-character value is read back cut to 1023 characters.
            Assert.Equal(1023, ini.ReadString("Main", "Long").Length);
            // A null value deletes the key, so the next read returns the default.
            ini.WriteString("Main", "Long", null);
            Assert.Equal("gone", ini.ReadString("Main", "Long", "gone"));
            Assert.Equal("", ini.ReadString("Main", "Empty", "def"));
            // A null key deletes the whole [Main] section, which leaves the file with nothing but
            // whitespace.
            ini.WriteString("Main", null, null);
            Assert.Equal("def", ini.ReadString("Main", "Empty", "def"));
            Assert.Empty(File.ReadAllText(F("b.ini")).Trim());
        }

        [Fact]
        public void FilesDiskSpaceFromWmiAndKernel32()
        {
            DriveInfo root = new DriveInfo("/");
            Assert.Equal(root.TotalSize, Files.DiskSize("C"));
            long free = Files.FreeDiskSpace("C");
            Assert.InRange(free, 1, root.TotalSize);
            // An unknown drive letter is expected to surface as the WMI ManagementException, not
            // as a zero result.
            Assert.Throws<ManagementException>(() => Files.FreeDiskSpace("Q"));

            long total, freeBytes;
            Files.NetworkPathSpace(dir, out total, out freeBytes);
            Assert.Equal(new DriveInfo(dir).TotalSize, total);
            Assert.InRange(freeBytes, 1, total);
            // A nonexistent path reports zero total and free space instead of throwing.
            Files.NetworkPathSpace(F("missing"), out total, out freeBytes);
            Assert.Equal(0, total);
            Assert.Equal(0, freeBytes);
        }

        /// <summary>
        /// Writes a minimal PCM WAV file of silence at 8000 Hz, mono and 16-bit, so byteRate is
        /// 16000 bytes/s. For 400 ms, dataSize is 6400 and the RIFF size field is 36 + 6400 = 6436.
        /// </summary>
        private string Wave(string name, int milliseconds)
        {
            int byteRate = 8000 * 2, dataSize = byteRate * milliseconds / 1000;
            using (BinaryWriter w = new BinaryWriter(File.Create(F(name))))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + dataSize); w.Write(Encoding.ASCII.GetBytes("WAVE"));
                w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)1);
                // Block align is 2 bytes, one 16-bit sample per frame.
                w.Write(8000); w.Write(byteRate); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(dataSize); w.Write(new byte[dataSize]);
            }
            return F(name);
        }

        [Fact]
        public void WaveFilePlaysForItsDuration()
        {
            string wav = Wave("beep.wav", 400);
            Stopwatch sw = Stopwatch.StartNew();
            Assert.Equal(1, WaveFile.Play(wav));
            // Blocking playback of the 400 ms clip must take at least about its length, with slack
            // for timer granularity.
            Assert.InRange(sw.ElapsedMilliseconds, 390, 3000);
            sw.Restart();
            // Passing false, like PlayBackground, must return without waiting, so both calls
            // together stay under 300 ms.
            Assert.Equal(1, WaveFile.Play(wav, false));
            WaveFile.PlayBackground(wav);
            Assert.InRange(sw.ElapsedMilliseconds, 0, 300);

            File.WriteAllText(F("text.wav"), "not a wave file");
            // A file that is not a valid WAV and a missing file both yield 0 instead of an
            // exception.
            Assert.Equal(0, WaveFile.Play(F("text.wav")));
            Assert.Equal(0, WaveFile.Play(F("missing.wav")));
        }
    }
}
