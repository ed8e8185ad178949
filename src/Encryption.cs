/*
 * Uses a repeating-key XOR on UTF-8 bytes, wrapped in Base64. Decode reverses Encode because XOR
 * with the same key restores each byte.
 */
using System;
using System.Text;

public class Encryption
{
	public static string key = "My best coins";
	public static string Encode(string value, string key) {
		return Convert.ToBase64String (Encode(Encoding.UTF8.GetBytes(value), Encoding.UTF8.GetBytes(key)));
	}
	public static string Decode(string value, string key) {
		return Encoding.UTF8.GetString (Encode (Convert.FromBase64String(value), Encoding.UTF8.GetBytes(key)));
	}
	static byte[] Encode(byte[] bytes, byte[] key) {
		int j = 0;
		for (int i = 0; i < bytes.Length; i++) {
			// Changes the passed array in place, with j cycling through the key.
			bytes [i] ^= key [j];			
			if (++j == key.Length)
				j = 0;
		}
		return bytes;
	}
}
