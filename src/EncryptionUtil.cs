/*
 * AES-128 in CBC mode with zero padding over byte arrays, using a fixed key and IV held as
 * strings; EncryptAES and DecryptAES build the same cipher settings so their outputs round-trip.
 */
using UnityEngine;

using System.IO;
using System.Text;
using System.Security.Cryptography;

public class EncryptionUtil {

	/// <summary>
	/// Both strings are UTF-8 encoded and must produce exactly 16 bytes to match the 128-bit key
	/// and block size.
	/// </summary>
	private static readonly string AesIV = "YOUR_AES_IV_16BY";
	private static readonly string AesKey = "YOUR_AES_KEY_16B";

	private const int BlockSize = 128;
	private const int KeySize = 128;

	public static byte[] EncryptAES(byte[] binData)
	{
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		// Zero padding fills the last block with zero bytes, so 20 input bytes encrypt to 32,
		// while a 32-byte input gains no extra block.
		rijndaelManaged.Padding = PaddingMode.Zeros;
		rijndaelManaged.Mode = CipherMode.CBC;
		rijndaelManaged.KeySize = KeySize;
		rijndaelManaged.BlockSize = BlockSize;

		byte[] keyBytes = new byte[0];
		byte[] ivBytes = new byte[0];
		
		keyBytes = Encoding.UTF8.GetBytes(AesKey);
		ivBytes = Encoding.UTF8.GetBytes(AesIV);
		
		ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(keyBytes, ivBytes);
		MemoryStream memoryStream = new MemoryStream ();
		CryptoStream cryptoStream = new CryptoStream (memoryStream, encryptor, CryptoStreamMode.Write);
		byte[] txtBytes = binData;
		cryptoStream.Write (txtBytes, 0, txtBytes.Length);
		cryptoStream.FlushFinalBlock ();

		byte[] msBytes = memoryStream.ToArray ();
		
		return msBytes;
	}

	public static byte[] DecryptAES(byte[] binData)
	{
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.Padding = PaddingMode.Zeros;
		rijndaelManaged.Mode = CipherMode.CBC;
		rijndaelManaged.KeySize = KeySize;
		rijndaelManaged.BlockSize = BlockSize;

		byte[] keyBytes = new byte[0];
		byte[] ivBytes = new byte[0];
		
		keyBytes = Encoding.UTF8.GetBytes(AesKey);
		ivBytes = Encoding.UTF8.GetBytes(AesIV);

		ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(keyBytes, ivBytes);
		byte[] txtBytes = binData;
		// The output buffer is as long as the ciphertext and zero padding is not removed, so the
		// result keeps trailing zero bytes, e.g. 32 bytes come back for a 20-byte original.
		byte[] decryptBytes = new byte[txtBytes.Length];
		MemoryStream memoryStream = new MemoryStream(txtBytes);
		CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
		cryptoStream.Read(decryptBytes,0,decryptBytes.Length);

		return decryptBytes;
	}

}
