// Stand-in for the SealGameCenter plugin (Game Center identity and achievements): plain; there is no Game Center.
// The identity signature callback gets a local key url, no signature or salt, and the current time.
using System;
using UnityEngine;

public static class SealGameCenter {
	public delegate void IdentityVerificationSignatureCallback(string publicKeyUrl, string signature, string salt, string timestamp);

	public static void GetIdentityVerificationSignature(IdentityVerificationSignatureCallback callback) {
		callback("local://gamecenter", string.Empty, string.Empty, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
	}

	public static void ReportAchievement(string identifier, float percent, bool showsCompletionBanner) {
		Debug.Log("SealGameCenter: achievement " + identifier + " at " + percent + "%");
	}
}
