using System;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Intel HEX files. read handles data (00), end-of-file (01) and extended segment/linear
/// address (02/04) records; other types are ignored. write is given at most 64 KiB.
/// </summary>
public class HexFile : IFilePaser
{
    /// <summary>
    /// Writes into buf only the bytes the records give. saddr is the lowest address written and
    /// len the last (highest) address written.
    /// </summary>
    public void read(string file, byte[] buf, out uint saddr, out uint len)
    {
        string[] lines = File.ReadAllLines(file);
        uint ext = 0;
        saddr = uint.MaxValue;
        len = 0;
        for (int n = 0; n < lines.Length; n++)
        {
            string line = lines[n].Trim();
            if (line.Length == 0)
                continue;
            byte[] rec = Parse(line);
            if (rec == null)
                throw new Exception("Bad record at line " + (n + 1));
            byte sum = 0;
            foreach (byte b in rec)
                sum += b;
            if (sum != 0)
                throw new Exception("Checksum error at line " + (n + 1));

            uint addr = ext + (uint)(rec[1] << 8 | rec[2]);
            switch (rec[3])
            {
                case 0:
                    if (addr + rec[0] > buf.Length)
                        throw new Exception("Address out of range at line " + (n + 1));
                    Array.Copy(rec, 4, buf, addr, rec[0]);
                    saddr = Math.Min(saddr, addr);
                    len = Math.Max(len, addr + rec[0] - 1);
                    break;
                case 1:
                    return;
                case 2:
                    ext = (uint)(rec[4] << 8 | rec[5]) << 4;
                    break;
                case 4:
                    ext = (uint)(rec[4] << 8 | rec[5]) << 16;
                    break;
            }
        }
    }

    public void write(string file, byte[] buf)
    {
        using (StreamWriter sw = new StreamWriter(file))
        {
            for (int addr = 0; addr < buf.Length; addr += 16)
            {
                int count = Math.Min(16, buf.Length - addr);
                byte sum = (byte)(count + (addr >> 8) + addr);
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(":{0:X2}{1:X4}00", count, addr & 0xFFFF);
                for (int i = 0; i < count; i++)
                {
                    sb.Append(buf[addr + i].ToString("X2"));
                    sum += buf[addr + i];
                }
                sb.Append(((byte)-sum).ToString("X2"));
                sw.WriteLine(sb.ToString());
            }
            sw.WriteLine(":00000001FF");
        }
    }

    /// <summary>
    /// Returns the record's bytes (count, address, type, data, checksum), or null if the line
    /// is not a well-formed record.
    /// </summary>
    private static byte[] Parse(string line)
    {
        if (line[0] != ':' || line.Length < 11 || line.Length % 2 == 0)
            return null;
        byte[] rec = new byte[(line.Length - 1) / 2];
        for (int i = 0; i < rec.Length; i++)
        {
            if (!byte.TryParse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier, null, out rec[i]))
                return null;
        }
        if (rec[0] + 5 != rec.Length)
            return null;
        return rec;
    }
}
