using System;
using System.Text;
using Crestron.SimplSharp;
using System.Text.RegularExpressions;

namespace galvaTia
{
	/// <summary>
	/// static class used for licence verification
	/// </summary>
	internal static class LicenceVerifier
	{
        /// <summary>
        /// Create a hash of a string.
        /// </summary>
        /// <param name="s">the string to be hashed</param>
        /// <returns>The hash of string s.</returns>
		internal static string ComputeLicenceHash(string s)
		{
			Crestron.SimplSharp.Cryptography.MD5 hasher = Crestron.SimplSharp.Cryptography.MD5.Create();

			// ASCII encoding turns any non-ASCII character into '?' before hashing.
			Byte[] data = Encoding.ASCII.GetBytes(s);

			Byte[] hash = hasher.ComputeHash(data);

            //Map the hash onto a custom character set
            char[] charSet = { 'A', 'C', 'E', 'G', 'J', 'L', 'N', 'P', 'R', 'T', 'V', 'X', 'B', 'D', 'F', 'H' };

            string builtHash = string.Empty;

            // The 16 hash bytes give 32 characters, one per 4-bit nibble, high nibble first. For
            // example, byte 0x2F maps to charSet[2] then charSet[15].
            for (int i = 0; i < 32; i++)
            {
                //Extract the right value from the hash; 4 bits per character
                var value = i % 2 == 0 ? hash[i / 2] >> 4 : hash[i / 2] & 0xF;
                builtHash = builtHash + charSet[value];

                // A dash follows every 4th character except the last, giving 8 groups and 39
                // characters in all.
                if ((i % 4 == 3) && (i != 31)) //If we've reached end of 4 chars and not end of chars, add dash
                    builtHash = builtHash + "-";
            }

            return builtHash;
        }

		/// <summary>
		/// Validate a licence for an application given a licence code for either the processor serial number or MAC address
		/// </summary>
		/// <param name="app">the application identifier</param>
		/// <param name="secret">the shared secret for validation</param>
		/// <param name="licenceCode">the licence to validate against</param>
		/// <param name="debugging">is the application in debug mode</param>
		/// <returns>True is validated, False otherwise</returns>
		internal static bool VerifyLicence(string app, string secret, string licenceCode, bool debugging)
		{
			string serial = string.Empty;
			string mac = string.Empty;

			//Get processor serial number
			try
			{
				// get the processor serial number
				string consoleResponse = string.Empty;
				// The serial is parsed from the console "ver" reply: the text after '#' inside the
				// first bracketed part.
				if (CrestronConsole.SendControlSystemCommand("ver", ref consoleResponse))
				{
					Regex parseConsoleRX = new Regex(".+?\\[.+#(.+?)\\]");
					
					var matches = parseConsoleRX.Match(consoleResponse);
					if (matches.Success)
					{
						serial = matches.Groups[1].Value;
					}
				}
			}
			catch (Exception ex)
			{
				if (debugging)
				{
					ErrorLog.Warn("{0}: Unable to resolve processor serial number: {1}", app, ex.Message);
				}
			}

			//try and get the MAC address
			try
			{
				mac = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS, 0);
				// The MAC is normalised to lowercase hex with the '.', '-' and ':' separators
				// removed, so its formatting does not change the hash.
				mac = mac.ToLower();
				mac = mac.Replace(".", string.Empty);
				mac = mac.Replace("-", string.Empty);
				mac = mac.Replace(":", string.Empty);
			}
			catch (Exception ex)
			{
				if (debugging)
				{
					ErrorLog.Warn("{0}: Unable to resolve processor MAC address: {1}", app, ex.Message);
				}
			}

			// Only when both identifiers are missing does the check fail at once. If only one is
			// missing, its hash is still built, from app and secret alone.
			if (string.IsNullOrEmpty(serial) && string.IsNullOrEmpty(mac))
			{
				if (debugging)
				{
					ErrorLog.Error("{0}: Cannot verify licence [{1}] - unable to continue", app, licenceCode);
				}

				return false;
			}

			//try with serial number and MAC address
			try
			{

				// Key = app + id + secret, lowercased; app and secret are trimmed but the id is
				// not.
				string checkKey = string.Format("{0}{1}{2}", app.ToLower().Trim(), serial.ToLower(), secret.ToLower().Trim());

				string hashSer = LicenceVerifier.ComputeLicenceHash(checkKey);

				string checkKeyMac = string.Format("{0}{1}{2}", app.ToLower().Trim(), mac.ToLower(), secret.ToLower().Trim());

				string hashMac = LicenceVerifier.ComputeLicenceHash(checkKeyMac);

				// The comparison is case-insensitive only on the licence side; hashes are always
				// uppercase letters and dashes.
				if (hashSer == licenceCode.ToUpper())
				{
					ErrorLog.Notice("{0}: Licence verification successful against processor serial number", app);

					return true;
				}
				else
				{
					if (hashMac == licenceCode.ToUpper())
					{
						ErrorLog.Notice("{0}: Licence verification successful against processor MAC address", app);
						return true;
					}
					else
					{
						if (debugging)
						{
							ErrorLog.Error("{0}: Licence verification failed [{1}] for MAC '{2}'", app, licenceCode, mac);
						}

					}
				}
			}
			catch (Exception ex)
			{
				// Any exception while hashing counts as a failed verification and is not rethrown.
				if (debugging)
				{
					ErrorLog.Error("{0}: Licence verification failed [{1}] for MAC '{2}': {3}", app, licenceCode, mac, ex.Message);
				}

			}

			return false;
		}
	}
}
