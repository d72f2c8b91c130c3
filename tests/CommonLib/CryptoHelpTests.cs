/*
 * Tests that string encryption round-trips under one key while giving different ciphertext each
 * call. Also tests that a help index read from XML finds a nested entry by search, selects it and
 * expands its ancestors.
 */
using System;
using System.IO;
using CommonLib.Extensions;
using CommonLib.Help;
using CommonLib.Security;
using Xunit;

namespace Ghost.Tests.CommonLib
{
    public class CryptoHelpTests
    {
        [Fact]
        public void Crypto_RoundTripsWithTheSameKeyAndSaltsEachTime()
        {
            // The ü checks that a character outside ASCII survives encryption and decryption.
            string text = "<ArrayOfReport><Report>ü</Report></ArrayOfReport>";
            string first = Crypto.EncryptStringAES(text, "shared secret");
            // The same text and key must encrypt differently each time, so each call has to bring
            // in fresh randomness.
            Assert.NotEqual(first, Crypto.EncryptStringAES(text, "shared secret"));
            Assert.DoesNotContain("Report", first);
            Assert.Equal(text, Crypto.DecryptStringAES(first, "shared secret"));
        }

        [Fact]
        public void Help_LoadsTheIndexAndSearchOpensTheWayToTheMatch()
        {
            string file = Path.Combine(Path.GetTempPath(), "help-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><HelpTree>" +
                "<HelpTree Name=\"Initial Setup\" Filename=\"setup.xps\" PageNumber=\"1\"/>" +
                "<HelpTree Name=\"Devices Tab\" Filename=\"main.xps\" PageNumber=\"4\">" +
                "<HelpTree Name=\"Adding New Devices\" Filename=\"main.xps\" PageNumber=\"5\"/>" +
                "<HelpTree Name=\"Credentials\"><HelpTree Name=\"Adding/Managing Credential Sets\" Filename=\"creds.xps\" PageNumber=\"2\"/></HelpTree>" +
                "</HelpTree></HelpTree>");
            try
            {
                // as the Help dialog loads its index, and as its search box selects the hit
                HelpTree tree = new HelpTree();
                "".OpenFile(file).Deserialize(ref tree);
                // The lowercase query is expected to match part of "Adding/Managing Credential
                // Sets".
                tree.Search("credential sets").IsSelected = true;

                HelpTree page = tree.GetSelected();
                Assert.Equal("Adding/Managing Credential Sets", page.Name);
                Assert.Equal("creds.xps", page.Filename);
                Assert.Equal(2, page.PageNumber);
                // Both ancestors of the match are expected to be expanded, and an unrelated
                // top-level entry is expected to stay collapsed.
                Assert.True(tree.GetByName("Devices Tab").IsExpanded);
                Assert.True(tree.GetByName("Credentials").IsExpanded);
                Assert.False(tree.GetByName("Initial Setup").IsExpanded);
            }
            finally
            {
                // Deleting in finally removes the temporary file even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
