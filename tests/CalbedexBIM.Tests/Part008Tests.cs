using System;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part008Tests
    {
        [Fact]
        public void StringCipher_decrypts_in_a_new_instance_what_another_encrypted()
        {
            byte[] secret = new StringCipher().EncryptToBytes("user-reference-42");

            Assert.NotEqual("user-reference-42", System.Text.Encoding.UTF8.GetString(secret));
            Assert.Equal("user-reference-42", new StringCipher().DecryptFromBytes(secret));
        }

        [Fact]
        public void StringCipher_rejects_an_empty_digit_string()
        {
            Assert.ThrowsAny<Exception>(() => new StringCipher().Decrypt(""));
        }
    }
}
