/// <summary>
/// Password-based string encryption contract; TryDecrypt returns success and outputs the plaintext.
/// </summary>
public interface IEncryption
{
	string Encrypt(string plainText, string password);

	bool TryDecrypt(string cipherText, string password, out string plainText);
}
