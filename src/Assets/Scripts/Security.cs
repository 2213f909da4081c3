/*
 * Hashes the text's UTF-8 bytes with MD5 and returns the digest as lowercase hex, two characters
 * per byte.
 */
using System.Text;

public static class Security {

	public static string Md5Sum ( string text ) {
		byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
		StringBuilder hex = new StringBuilder();
		foreach (byte b in hash) hex.Append(b.ToString("x2"));
		return hex.ToString();
	}
}
