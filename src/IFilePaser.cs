/// <summary>
/// Reads a file into an image buffer, or writes a buffer to a file, in one file format.
/// </summary>
public interface IFilePaser
{
    void read(string file, byte[] buf, out uint saddr, out uint len);
    void write(string file, byte[] buf);
}
