using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Checksums for the server envelopes, and error reporting for finished web requests.
/// </summary>
public static class CodingHelper {
	/// <summary>
	/// MD5 of the UTF-8 text as 32 lowercase hex digits.
	/// </summary>
	public static string Md5Sum(string s) {
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(s));
		StringBuilder ret = new StringBuilder();
		foreach (byte b in hash) {
			ret.Append(b.ToString("x2"));
		}
		return ret.ToString();
	}

	public static void ReportErrors(WWW www) {
		if (www.error != null) {
			Debug.Log("Web request failed: " + www.error);
		}
	}
}
