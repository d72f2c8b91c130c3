/*
 * Tests MalImageFile hashing against a FileHashLibrary. A CSV of hash and file name is marked
 * known-bad, saved, and loaded into a second library. An image file is then hashed and its trust
 * status comes from looking the hash up. xUnit builds the class anew for each test, so every test
 * gets its own temporary directory, removed recursively in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonLib.Security;
using NetworkManagement.Images;
using Xunit;

namespace Ghost.Tests.NetworkManagement
{
    public class ImageTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "images-" + Guid.NewGuid().ToString("N"));

        public ImageTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void MalImageFile_HashesAnImageAndClassifiesIt()
        {
            // Each CSV line is hash then file name; this hash is the one asserted below for the
            // file holding "hello".
            File.WriteAllText(Path.Combine(dir, "bad.csv"), "5d41402abc4b2a76b9719d911017c592,infected.bin\n");
            var definitions = new FileHashLibrary();
            definitions.Update(Path.Combine(dir, "bad.csv"), FileHashLibrary.HashResult.KNOWNBAD);
            definitions.Save(Path.Combine(dir, "image_definitions_1"));
            // A separate library loaded from the saved file, so the lookup below reads the saved
            // definitions rather than the in-memory ones.
            var library = new FileHashLibrary();
            library.Load(Path.Combine(dir, "image_definitions_1"));

            File.WriteAllText(Path.Combine(dir, "c2900.bin"), "hello");
            var image = new MalImageFile(Path.Combine(dir, "c2900.bin"));
            var changed = new List<string>();
            image.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            Assert.Equal(FileHashLibrary.HashResult.UNKOWN, image.FileTrustStatus);
            image.ComputeHash();
            Assert.Equal("5d41402abc4b2a76b9719d911017c592", image.Hash);
            image.FileTrustStatus = library.Find(image.Hash);
            Assert.Equal(FileHashLibrary.HashResult.KNOWNBAD, image.FileTrustStatus);
            // PropertyChanged fires once per change, in order: Hash from ComputeHash, then
            // FileTrustStatus from the assignment.
            Assert.Equal(new[] { "Hash", "FileTrustStatus" }, changed);

            File.WriteAllText(Path.Combine(dir, "c3750.bin"), "");
            var other = new MalImageFile(Path.Combine(dir, "c3750.bin"));
            other.ComputeHash();
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", other.Hash);
            // A hash absent from the library comes back as UNKOWN.
            Assert.Equal(FileHashLibrary.HashResult.UNKOWN, library.Find(other.Hash));
        }

        [Fact]
        public void MalImageFile_MissingImageThrowsAndKeepsTheHash()
        {
            var image = new MalImageFile(Path.Combine(dir, "missing.bin")) { Hash = "old" };
            Assert.Throws<FileNotFoundException>(() => image.ComputeHash());
            // When the file is missing, ComputeHash throws FileNotFoundException and leaves the
            // earlier Hash in place.
            Assert.Equal("old", image.Hash);
        }
    }
}
