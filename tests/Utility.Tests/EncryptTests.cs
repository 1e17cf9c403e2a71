using System.IO;
using Utility.EncryptSupport;
using Xunit;

namespace Utility.Tests
{
    public class EncryptTests
    {
        [Fact]
        public void Md5OfTextIsLowerHexAndOfFileUpperHex()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Encrypt.Encrypt("abc"));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MD5Encrypt.EncryptFile(file, 2));
            File.Delete(file);
        }
    }
}
