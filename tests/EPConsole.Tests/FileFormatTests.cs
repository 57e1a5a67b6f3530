/*
 * Checks the three image formats, HexFile, BinFile and TextFile, through IFilePaser read and
 * write. Read fills a caller's buffer, set beforehand to 0xFF, and reports the lowest and highest
 * written addresses as saddr and len. So 20 bytes at 0 give len 19, not a count. For malformed
 * Intel HEX input, read throws an exception whose message names the 1-based line, with blank lines
 * counted.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace EPConsole.Tests
{
    public class FileFormatTests
    {
        static string Temp(string text)
        {
            string f = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tmp");
            // A null text gives only a path, for the write tests.
            if (text != null)
                File.WriteAllText(f, text);
            return f;
        }

        static byte[] Blank(int size)
        {
            byte[] buf = new byte[size];
            // The 0xFF fill shows which bytes read left untouched.
            for (int i = 0; i < size; i++) buf[i] = 0xFF;
            return buf;
        }

        [Theory]
        [InlineData(":0100000041BE\n:0100010001FF", 2)]  // checksum
        [InlineData("0100000041BE", 1)]                   // no colon
        [InlineData(":0100000041BE\n:0200000041BD", 2)]  // count does not match the data
        [InlineData(":01000000G1BE", 1)]                  // not hex
        [InlineData(":0100000041BE\n\n:0100100041AE", 3)] // address 0x10 past a 16-byte buf
        public void BadRecordNamesItsLine(string text, int line)
        {
            string f = Temp(text);
            uint saddr, len;
            // A 16-byte buffer, so an address of 0x10 already falls outside it. In the first case,
            // 01+00+01+00+01=03 needs checksum FD, but FF is given.
            Exception ex = Assert.ThrowsAny<Exception>(() => new HexFile().read(f, Blank(16), out saddr, out len));
            File.Delete(f);
            Assert.Contains("line " + line, ex.Message);
        }

        [Fact]
        public void ExtendedAddressesPlaceDataAndGiveFirstAndLastAddress()
        {
            // Linear base 0x10000, data at 0x10010; segment base 0x1000 << 4, data at 0x10005;
            // a start-address record (03) is ignored; nothing after the end record is read.
            string f = Temp(":020000040001F9\n:02001000AABB89\n:020000021000EC\n:0100050011E9\n" +
                ":0400000300001234B3\n:00000001FF\njunk\n");
            byte[] buf = Blank(0x20000);
            uint saddr, len;
            new HexFile().read(f, buf, out saddr, out len);
            File.Delete(f);
            // The lowest written address is the segment-based byte at 0x10005, and the highest is
            // 0x10011, the second byte of the linear record.
            Assert.Equal(0x10005u, saddr);
            Assert.Equal(0x10011u, len);
            Assert.Equal(new byte[] { 0x11, 0xFF }, new byte[] { buf[0x10005], buf[0x10006] });
            // The 0xFF bytes on both sides show that only the recorded bytes were written.
            Assert.Equal(new byte[] { 0xFF, 0xAA, 0xBB, 0xFF }, new byte[] { buf[0x1000F], buf[0x10010], buf[0x10011], buf[0x10012] });
        }

        [Theory]
        [InlineData(0, ":10000000000102030405060708090A0B0C0D0E0F78", ":0400100010111213A6", ":00000001FF")]
        [InlineData(1)]
        [InlineData(2, "000000: 00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F", "000010: 10 11 12 13")]
        public void WriteThenReadBackGivesTheImage(int kind, params string[] expected)
        {
            IFilePaser fp = new IFilePaser[] { new HexFile(), new BinFile(), new TextFile() }[kind];
            byte[] data = new byte[20];
            for (int i = 0; i < data.Length; i++) data[i] = (byte)i;
            string f = Temp(null);
            fp.write(f, data);
            byte[] back = Blank(32);
            uint saddr, len;
            fp.read(f, back, out saddr, out len);
            string[] lines = File.ReadAllLines(f);
            byte[] raw = File.ReadAllBytes(f);
            File.Delete(f);

            Assert.Equal(0u, saddr);
            Assert.Equal(19u, len);
            Assert.Equal(data, back.Take(20));
            // back[20] still being 0xFF shows that read wrote exactly 20 bytes.
            Assert.Equal(0xFF, back[20]);
            if (kind == 1)
                Assert.Equal(data, raw);
            else
                Assert.Equal(expected, lines);
        }
    }
}
