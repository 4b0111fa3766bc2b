/*
 * Stores two strings, AuthToken and ClientToken, in the current user's registry key
 * SOFTWARE\WpfApp1, the same key the transcription settings use. Each value is encrypted with
 * Windows DPAPI in CurrentUser scope and kept as Base64 text, so only the same Windows user can
 * read it back. Every method catches its own exceptions and writes them to debug output: saves
 * fail silently and reads return null. ClearToken deletes AuthToken only.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

namespace Zenremex
{
    public static class TokenManager
    {
        private const string REGISTRY_KEY = @"SOFTWARE\WpfApp1";
        private const string TOKEN_VALUE = "AuthToken";
        private const string CLIENT_TOKEN_VALUE = "ClientToken";

        public static void SaveToken(string token)
        {
            try
            {
                // A null token makes GetBytes throw; the catch below logs it and nothing is
                // written.
                byte[] data = Encoding.UTF8.GetBytes(token);
                // No extra entropy is passed, so GetToken must also pass null to Unprotect.
                byte[] encryptedData = ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
                // Base64 lets the encrypted bytes be stored as an ordinary string value.
                string encryptedBase64 = Convert.ToBase64String(encryptedData);

                // CreateSubKey opens the key for writing and creates it on the first save.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY))
                {
                    key.SetValue(TOKEN_VALUE, encryptedBase64);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Erreur sauvegarde token : {ex.Message}");
            }
        }

        public static string GetToken()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY))
                {
                    // Null comes back for a missing key, a missing or empty value, or any failure
                    // below, so callers get the same result for absence and for unreadable data.
                    if (key == null)
                        return null;

                    string encryptedBase64 = key.GetValue(TOKEN_VALUE) as string;
                    if (string.IsNullOrEmpty(encryptedBase64))
                        return null;

                    byte[] encryptedData = Convert.FromBase64String(encryptedBase64);
                    // Unprotect throws if the data was encrypted by another Windows user or was
                    // altered; the catch turns that into null.
                    byte[] decryptedData = ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.CurrentUser);
                    return Encoding.UTF8.GetString(decryptedData);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Erreur récupération token : {ex.Message}");
                return null;
            }
        }

        public static void SaveClientToken(string tokenClient)
        {
            try
            {
                // Same scheme as SaveToken but under the ClientToken value, so GetClientToken
                // decodes it the same way.
                byte[] data = Encoding.UTF8.GetBytes(tokenClient);
                byte[] encryptedData = ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
                string encryptedBase64 = Convert.ToBase64String(encryptedData);

                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY))
                {
                    key.SetValue(CLIENT_TOKEN_VALUE, encryptedBase64);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Erreur sauvegarde token_client : {ex.Message}");
            }
        }

        public static string GetClientToken()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY))
                {
                    if (key == null)
                        return null;

                    // The as cast yields null when the stored value is not a string, which the
                    // next check then treats as absent.
                    string encryptedBase64 = key.GetValue(CLIENT_TOKEN_VALUE) as string;
                    if (string.IsNullOrEmpty(encryptedBase64))
                        return null;

                    byte[] encryptedData = Convert.FromBase64String(encryptedBase64);
                    byte[] decryptedData = ProtectedData.Unprotect(encryptedData, null, DataProtectionScope.CurrentUser);
                    return Encoding.UTF8.GetString(decryptedData);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Erreur récupération token_client : {ex.Message}");
                return null;
            }
        }

        public static void ClearToken()
        {
            try
            {
                // The second argument opens the key writable, which DeleteValue needs.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY, true))
                {
                    if (key != null)
                        key.DeleteValue(TOKEN_VALUE, false);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Erreur suppression token : {ex.Message}");
            }
        }
    }
}
