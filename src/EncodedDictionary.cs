using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// String-to-string store behind GameConfig's preferences. Encode() writes each pair as the Base64
/// of the key's UTF-8 bytes, a ':', and the Base64 of the value's, with ',' between pairs; Base64
/// never holds ':' or ',', so keys and values of any text (newlines, '=', '|', unicode) read back
/// unchanged. It is a storage format only: the key bytes are not used.
/// </summary>
public class EncodedDictionary {
	private Dictionary<string, string> entries = new Dictionary<string, string>();

	public EncodedDictionary(string data, byte[] key) {
		if (string.IsNullOrEmpty(data)) {
			return;
		}
		foreach (string pair in data.Split(',')) {
			string[] parts = pair.Split(':');
			entries[FromBase64(parts[0])] = FromBase64(parts[1]);
		}
	}

	public bool ContainsKey(string key) {
		return entries.ContainsKey(key);
	}

	public string this[string key] {
		get { return entries[key]; }
		set { entries[key] = value; }
	}

	public string Encode() {
		StringBuilder ret = new StringBuilder();
		foreach (KeyValuePair<string, string> pair in entries) {
			if (ret.Length > 0) {
				ret.Append(',');
			}
			ret.Append(ToBase64(pair.Key)).Append(':').Append(ToBase64(pair.Value));
		}
		return ret.ToString();
	}

	private static string ToBase64(string s) {
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
	}

	private static string FromBase64(string s) {
		return Encoding.UTF8.GetString(Convert.FromBase64String(s));
	}
}
