using System;
using System.Text;

public static class StringExtensions
{
    // Only hides the text (e.g. a prefs key): a fixed XOR mask, then Base64.
    public static string EncryptToBase64(this string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        for (var i = 0; i < bytes.Length; i++)
        {
            bytes[i] ^= (byte) (0x5A + i);
        }

        return Convert.ToBase64String(bytes);
    }
}
