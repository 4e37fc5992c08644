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
        [Fact]
        public void Stencil_sum_sweeps_a_square_along_an_open_path_into_one_rectangle()
        {
            var square = new Clipper2Lib.Path64 { new Clipper2Lib.Point64(-1, -1), new Clipper2Lib.Point64(1, -1), new Clipper2Lib.Point64(1, 1), new Clipper2Lib.Point64(-1, 1) };
            var path = new Clipper2Lib.Path64 { new Clipper2Lib.Point64(0, 0), new Clipper2Lib.Point64(10, 0) };

            var open = Stencil.Sum(square, path, false);
            var closed = Stencil.Difference(square, path, true);

            var outline = Assert.Single(open);
            Assert.Equal(24.0, System.Math.Abs(Clipper2Lib.Clipper.Area(outline)));
            Assert.Equal(24.0, System.Math.Abs(Clipper2Lib.Clipper.Area(Assert.Single(closed))));
        }
    }
}
