/*
 * Tests TokenManager against the current user's registry: the access token is not stored as plain
 * text, clearing it leaves the client token, the client token round-trips, and unreadable stored
 * values give null.
 */
using Microsoft.Win32;
using System;
using Xunit;

namespace Zenremex.Tests
{
    public class TokenManagerTests
    {
        private const string RegistryPath = @"SOFTWARE\WpfApp1";

        /// <summary>
        /// xUnit creates a new instance for each test, so each test starts with the key deleted;
        /// false ignores a missing key.
        /// </summary>
        public TokenManagerTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(RegistryPath, false);
        }

        [Fact]
        public void AccessTokenIsStoredEncryptedAndClearedAlone()
        {
            TokenManager.SaveToken("jéton-accès-✓");
            TokenManager.SaveClientToken("client");

            Assert.Equal("jéton-accès-✓", TokenManager.GetToken());
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryPath))
            {
                string stored = (string)key.GetValue("AuthToken");
                Assert.NotEqual("jéton-accès-✓", stored);
                // The stored value must be valid Base64 whose decoded bytes don't show the
                // plaintext as UTF-8.
                Assert.DoesNotContain("accès", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(stored)));
            }

            TokenManager.ClearToken();
            Assert.Null(TokenManager.GetToken());
            // ClearToken must remove only the access token.
            Assert.Equal("client", TokenManager.GetClientToken());
        }

        [Fact]
        public void ClientTokenRoundTrips()
        {
            TokenManager.SaveClientToken("client-42");

            Assert.Equal("client-42", TokenManager.GetClientToken());
        }

        /// <summary>
        /// One value fails Base64 parsing and one is valid Base64 that GetToken still can't read.
        /// </summary>
        [Theory]
        [InlineData("pas du base64 !")]
        [InlineData("AAECAwQFBgcICQ==")]
        public void UnreadableTokenGivesNull(string stored)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryPath))
            {
                key.SetValue("AuthToken", stored);
            }

            Assert.Null(TokenManager.GetToken());
        }
    }
}
