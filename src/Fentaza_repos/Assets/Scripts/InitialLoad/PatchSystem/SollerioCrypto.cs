// Decrypts encrypted text (announcement manifest): base64 of (16-byte IV + AES-256-CBC cipher text), key = SHA-256 of the passphrase.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class SollerioCrypto
{
    private const string Passphrase = "SOLLERIO";

    public string DecryptFromBase64String(string base64)
    {
        // Invalid base64 throws FormatException here, before any decryption.
        byte[] payload = Convert.FromBase64String(base64);
        // The first 16 bytes are the IV, so at least one cipher byte must follow; input of exactly
        // 16 bytes throws.
        if (payload.Length <= 16)
        {
            throw new ArgumentException("Encrypted data is too short");
        }

        using (var aes = Aes.Create())
        using (var sha = SHA256.Create())
        {
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // SHA-256 gives a 32-byte key, which selects AES-256.
            aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(Passphrase));
            byte[] iv = new byte[16];
            Array.Copy(payload, iv, 16);
            aes.IV = iv;

            // The decrypting stream reads only the bytes after the IV.
            using (var decryptor = aes.CreateDecryptor())
            using (var input = new MemoryStream(payload, 16, payload.Length - 16))
            using (var crypto = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
            using (var reader = new StreamReader(crypto, Encoding.UTF8))
            {
                // A wrong key or damaged data usually fails the PKCS7 padding check while reading,
                // which throws CryptographicException.
                return reader.ReadToEnd();
            }
        }
    }
}
