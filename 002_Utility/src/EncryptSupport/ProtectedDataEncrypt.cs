/*
 * Wraps Windows DPAPI to turn strings into Base64 cipher text and back, mixing in caller-supplied
 * entropy. The string overloads convert the entropy to UTF-8 bytes and pass it to the byte
 * overloads, so decrypting needs the same entropy. The LocalMachine scope ties the cipher text to
 * the machine that produced it rather than to a user account.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Utility.EncryptSupport
{
    public class ProtectedDataEncrypt
    {
        public string Encrypt(string value, string entropy)
        {
            return Encrypt(value, System.Text.Encoding.UTF8.GetBytes(entropy));
        }

        public string Encrypt(string value, byte[] entropyBytes)
        {
            try
            {
                //EXPLANATION: Protect() braucht das Plaintext als Byte-Array,
                // deshalb konvertieren wir den String davor ->
                return
                    Convert.ToBase64String(
                        ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(value),
                            entropyBytes,
                            DataProtectionScope.LocalMachine)
                        );
            }
            catch (FormatException)
            {
                // Only FormatException is caught here and yields an empty string; other exceptions
                // from Protect propagate to the caller.
                return string.Empty;
            }
        }

        public string Decrypt(string cipher, string entropy)
        {
            return Decrypt(cipher, System.Text.Encoding.UTF8.GetBytes(entropy));
        }

        public string Decrypt(string cipher, byte[] entropyBytes)
        {
            try
            {
                //EXPLANATION: Unprotect() antwortet mit soviel Bytes wie geschluckt, nur
                //             in entschluesselter Form. Fuer den String selber brauchen
                //             wir eine Konvertierung:

                byte[] decrypt = ProtectedData.Unprotect(System.Convert.FromBase64String(cipher),
                    entropyBytes,
                    DataProtectionScope.LocalMachine);

                return System.Text.Encoding.UTF8.GetString(decrypt);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                // Unprotect fails this way when the entropy differs or the data came from another
                // machine, and the caller then gets an empty string, the same as for bad Base64.
                return string.Empty;
            }
        }
    }
}
