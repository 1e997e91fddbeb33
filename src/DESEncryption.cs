using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;


public class DESEncryption : IEncryption
{
    /// <summary>
    /// Encrypt and TryDecrypt must use the same count. Changing it makes existing ciphertext
    /// undecryptable.
    /// </summary>
    private const Int32 Iterations = 1000;

    #region IEncryption Members

    /// <summary>
    /// Encrypt a message with DES encryption. 
    /// </summary>
    /// <param name="plainText">The message to be encrypted</param>
    /// <param name="password">The encryption password. This will need to be provided for Decryption</param>
    /// <returns></returns>
    /// <exception cref="System.ArgumentNullException">Thrown if PlainText is null or Password is null or empty</exception>
    public string Encrypt(string plainText, string password)
    {
        if (plainText == null)
            throw new ArgumentNullException("plainText");

        if (string.IsNullOrEmpty(password))
            throw new ArgumentNullException("password");

        DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
        // A fresh random IV per call also serves as the key-derivation salt, so the same text and
        // password give different output each time.
        cryptoProvider.GenerateIV();

        Rfc2898DeriveBytes rfcCryptoProvider = new Rfc2898DeriveBytes(password, cryptoProvider.IV, Iterations);

        // get 64 bits/8 bytes for KEY
        byte[] encryptionKey = rfcCryptoProvider.GetBytes(8);

        using (MemoryStream outputStream = new MemoryStream())
        using (CryptoStream encryptStream = new CryptoStream(outputStream, cryptoProvider.CreateEncryptor(encryptionKey, cryptoProvider.IV), CryptoStreamMode.Write))
        {
            // write out IV at the start of the data
            outputStream.Write(cryptoProvider.IV, 0, cryptoProvider.IV.Length);

            // now pump in some data
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            encryptStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // The final padded block is written only here; it must come before ToArray.
            encryptStream.FlushFinalBlock();

            // return as base-64
            return Convert.ToBase64String(outputStream.ToArray());
        }
    }


    /// <summary>
    /// Decrypt a message encoded with the DES Encrypt routine.
    /// </summary>
    /// <param name="cipherText">The message to be decrypted</param>
    /// <param name="password">The encryption password. This must be the same as the password used to encrypt the message.</param>
    /// <param name="plainText">The decrypted message</param>
    /// <returns>False if the encrypted message or the password is null or empty, or if decryption fails</returns>
    public bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        if (string.IsNullOrEmpty(cipherText) || string.IsNullOrEmpty(password))
        {
            plainText = string.Empty;
            return false;
        }

        try
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);

            using (MemoryStream inputStream = new MemoryStream(cipherBytes))
            {
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();

                // extract IV from start of data stream!
                byte[] iv = new byte[8];
                // The first 8 bytes are the IV written by Encrypt, and the DES IV length is 8.
                inputStream.Read(iv, 0, iv.Length);

                // The same password, salt and iteration count reproduce the encryption key.
                Rfc2898DeriveBytes rfcCryptoProvider = new Rfc2898DeriveBytes(password, iv, Iterations);

                // get 64 bits/8 bytes for KEY
                byte[] encryptionKey = rfcCryptoProvider.GetBytes(8);

                using (CryptoStream cryptoStream = new CryptoStream(inputStream, cryptoProvider.CreateDecryptor(encryptionKey, iv), CryptoStreamMode.Read))
                using (StreamReader outputStream = new StreamReader(cryptoStream))
                {
                    plainText = outputStream.ReadToEnd();
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);

            plainText = string.Empty;
            return false;
        }
    }

    #endregion
}
