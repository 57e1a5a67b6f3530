// PLACEHOLDER (to be written by the file-format helper)
public class HexFile : IFilePaser
{
    public void read(string file, byte[] buf, out uint saddr, out uint len) { saddr = 0; len = 0; }
    public void write(string file, byte[] buf) { }
}
public class BinFile : HexFile { }
public class TextFile : HexFile { }
