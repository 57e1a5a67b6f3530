using System;
using System.IO;

/// <summary>
/// Raw binary images: the file holds buf byte for byte from address 0.
/// </summary>
public class BinFile : IFilePaser
{
    public void read(string file, byte[] buf, out uint saddr, out uint len)
    {
        byte[] data = File.ReadAllBytes(file);
        Array.Copy(data, buf, data.Length);
        saddr = 0;
        len = (uint)data.Length - 1;
    }

    public void write(string file, byte[] buf)
    {
        File.WriteAllBytes(file, buf);
    }
}
