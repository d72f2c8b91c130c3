using System;
using System.Security.Cryptography;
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
            string text = "<ArrayOfReport><Report>ü</Report></ArrayOfReport>";
            string first = Crypto.EncryptStringAES(text, "shared secret");
            Assert.NotEqual(first, Crypto.EncryptStringAES(text, "shared secret"));
            Assert.DoesNotContain("Report", first);
            Assert.Equal(text, Crypto.DecryptStringAES(first, "shared secret"));
        }

        [Fact]
        public void Crypto_WrongKeyOrAlteredTextThrows()
        {
            string cipher = Crypto.EncryptStringAES("secret reports", "right");
            Assert.Throws<CryptographicException>(() => Crypto.DecryptStringAES(cipher, "wrong"));
            byte[] bytes = Convert.FromBase64String(cipher);
            bytes[40] ^= 1;
            Assert.Throws<CryptographicException>(() => Crypto.DecryptStringAES(Convert.ToBase64String(bytes), "right"));
            Assert.Throws<CryptographicException>(() => Crypto.DecryptStringAES(Convert.ToBase64String(new byte[10]), "right"));
        }

        private static HelpTree Index()
        {
            HelpTree tree = new HelpTree();
            ("<HelpTree>" +
             "<HelpTree Name=\"Initial Setup\" Filename=\"setup.xps\" PageNumber=\"1\"/>" +
             "<HelpTree Name=\"Devices Tab\" Filename=\"main.xps\" PageNumber=\"4\">" +
             "<HelpTree Name=\"Adding New Devices\" Filename=\"main.xps\" PageNumber=\"5\"/>" +
             "<HelpTree Name=\"Credentials\"><HelpTree Name=\"Adding/Managing Credential Sets\" Filename=\"creds.xps\" PageNumber=\"2\"/></HelpTree>" +
             "</HelpTree></HelpTree>").Deserialize(ref tree);
            return tree;
        }

        [Fact]
        public void HelpTree_DeserializesAndFindsByName()
        {
            HelpTree tree = Index();
            Assert.Equal(2, tree.Children.Count);
            HelpTree sets = tree.GetByName("Adding/Managing Credential Sets");
            Assert.Equal("creds.xps", sets.Filename);
            Assert.Equal(2, sets.PageNumber);
            Assert.Null(tree.GetByName("adding new devices"));
        }

        [Fact]
        public void HelpTree_ExpandPathOpensOnlyTheAncestors()
        {
            HelpTree tree = Index();
            tree.ExpandPath("Adding/Managing Credential Sets");
            Assert.True(tree.GetByName("Devices Tab").IsExpanded);
            Assert.True(tree.GetByName("Credentials").IsExpanded);
            Assert.False(tree.GetByName("Adding/Managing Credential Sets").IsExpanded);
            Assert.False(tree.GetByName("Initial Setup").IsExpanded);
            HelpTree other = Index();
            other.ExpandPath("No Such Topic");
            Assert.False(other.GetByName("Devices Tab").IsExpanded);
        }

        [Fact]
        public void HelpTree_SearchMatchesPartOfANameAndExpandsToIt()
        {
            HelpTree tree = Index();
            HelpTree hit = tree.Search("credential sets");
            Assert.Equal("Adding/Managing Credential Sets", hit.Name);
            Assert.True(tree.GetByName("Credentials").IsExpanded);
            Assert.Equal("Adding New Devices", tree.Search("ADDING").Name);
            Assert.Null(tree.Search("nothing like this"));
            Assert.Null(tree.Search(""));
        }

        [Fact]
        public void HelpTree_GetSelectedFindsTheSelectedNode()
        {
            HelpTree tree = Index();
            Assert.Null(tree.GetSelected());
            tree.GetByName("Adding New Devices").IsSelected = true;
            Assert.Equal("Adding New Devices", tree.GetSelected().Name);
        }
    }
}
