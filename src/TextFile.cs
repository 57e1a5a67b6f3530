using System;
using System.IO;
using System.Text;

/// <summary>
/// Readable hex dump: each line is its address, a colon, then up to 16 bytes in hex,
/// e.g. "000010: 00 01 02 ...".
/// </summary>
public class TextFile : IFilePaser
{
    public void read(string file, byte[] buf, out uint saddr, out uint len)
    {
        saddr = uint.MaxValue;
        len = 0;
        foreach (string line in File.ReadAllLines(file))
        {
            string[] parts = line.Split(new char[] { ':' }, 2);
            uint addr = Convert.ToUInt32(parts[0].Trim(), 16);
            saddr = Math.Min(saddr, addr);
            foreach (string hex in parts[1].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                buf[addr] = Convert.ToByte(hex, 16);
                len = addr++;
            }
        }
    }

    public void write(string file, byte[] buf)
    {
        using (StreamWriter sw = new StreamWriter(file))
        {
            for (int addr = 0; addr < buf.Length; addr += 16)
            {
                StringBuilder sb = new StringBuilder(addr.ToString("X6") + ":");
                for (int i = addr; i < addr + 16 && i < buf.Length; i++)
                    sb.Append(" " + buf[i].ToString("X2"));
                sw.WriteLine(sb.ToString());
            }
        }
    }
}
