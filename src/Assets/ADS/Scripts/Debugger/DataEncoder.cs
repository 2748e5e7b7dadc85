// Transport encoding of cloud-save text: base64 of the UTF-8 bytes.
using System;
using System.Text;

public static class DataEncoder
{
    public static string DecodeData(string encoded)
    {
        if (string.IsNullOrEmpty(encoded))
            return string.Empty;
        return Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
    }
}
