using System.Text;

/// <summary>
/// Reads little-endian values in order; a read past the end sets hasError and gives the default.
/// </summary>
public class LittleStreamReader
{
    byte[] bytes;
    int pos;
    public bool hasError;

    public LittleStreamReader(ref byte[] bytes_)
    {
        bytes = bytes_;
    }

    bool Take(int count)
    {
        if (count < 0 || pos + count > bytes.Length)
        {
            hasError = true;
            return false;
        }
        pos += count;
        return true;
    }

    public int ReadInt()
    {
        return Take(4) ? bytes[pos - 4] | bytes[pos - 3] << 8 | bytes[pos - 2] << 16 | bytes[pos - 1] << 24 : 0;
    }

    public bool ReadBool()
    {
        return Take(1) && bytes[pos - 1] != 0;
    }

    /// <summary>
    /// An Int32 byte count, then that many bytes of UTF-8.
    /// </summary>
    public string ReadString()
    {
        int count = ReadInt();
        if (hasError || !Take(count)) return string.Empty;
        return Encoding.UTF8.GetString(bytes, pos - count, count);
    }
}
