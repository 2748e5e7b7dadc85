// Decrypts cloud-save text: base64 of (IV + AES-256-CBC cipher text), the same scheme as SollerioCrypto.
public static class DataEncrypter
{
    public static string DecryptData(string encrypted)
    {
        if (string.IsNullOrEmpty(encrypted))
            return string.Empty;
        return new SollerioCrypto().DecryptFromBase64String(encrypted);
    }
}
