using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace drataVio.core {

	public sealed class Token {
		
		private static readonly byte[] KEY1 = new byte[20]; // placeholder: secret key part 1
		private static readonly byte[] KEY2 = new byte[20]; // placeholder: secret key part 2

		private byte[] BuildKey () {
			// Math.Abs throws OverflowException if the hash equals int.MinValue. The hash of a
			// string is not guaranteed stable across runtimes, so the derived key can change.
			int nonSigned = Math.Abs(SystemInfo.deviceUniqueIdentifier.GetHashCode());
			
			if (KEY1.Length != KEY2.Length) {
				throw new InvalidOperationException("secret keys (1, 2) don't have equal length");
			}
			
			byte[] keySpace = new byte[KEY1.Length];
			
			for (int i = 0; i < KEY1.Length; i++) {
				// Index is (seed + i²) mod key length, so picks from each half may repeat or skip
				// bytes.
				int iteration = (nonSigned + i * i) % KEY1.Length;
				// Parity of seed + i chooses which key half supplies byte i.
				keySpace[i] = (nonSigned + i) % 2 == 0 ? KEY1[iteration] : KEY2[iteration];
			}

			return keySpace;
		}
		
		private string BuildAccessToken () {
			string deviceId = SystemInfo.deviceUniqueIdentifier;
			
			// Two bytes per UTF-16 char; the raw char bytes of the device id are the HMAC message.
			byte[] message = new byte[deviceId.Length * 2];
			Buffer.BlockCopy(deviceId.ToCharArray(), 0, message, 0, message.Length);
			
			HMACSHA256 hmacsha256 = new HMACSHA256(BuildKey());
			byte[] hash = hmacsha256.ComputeHash(message);
			
			var sb = new StringBuilder();
			
			foreach (byte b in hash) {
				// Lowercase hex, two chars per byte, so the 32-byte SHA-256 gives a 64-char token.
				sb.Append(b.ToString("x2"));
			}
			
			return sb.ToString();
		}
		
		private string _accessToken;
			
		public Token () {
			// Computed once per instance; Update replaces it with the server's token.
			_accessToken = BuildAccessToken();
		}
		
		/// <summary>
		/// Takes the token the server sent (X-Token); without one the current token stays.
		/// </summary>
		public void Update (string token) {
			if (!string.IsNullOrEmpty(token)) {
				_accessToken = token;
			}
		}
		
		public override string ToString () {
			return _accessToken;
		}
	}
}
