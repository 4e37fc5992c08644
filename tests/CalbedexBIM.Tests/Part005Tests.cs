using Xunit;

namespace CalbedexBIM.Tests
{
    // Part 005's export job (ExportJob, 002's ModelExporter under other names) is not in the build yet.
    // Its copies of 002's helpers are left out as duplicates; the export package (002's ExportPackage)
    // names each exported file by HashUtility's URL-safe hash, 005's HashHelper under another name.
    public class Part005Tests
    {
        [Fact]
        public void Upload_token_is_url_safe_and_stable()
        {
            // The MD5 of these bytes in Base64 is "lTwNKq+ltgFfHOG6fp1s/A==".
            var data = new byte[] { 33, 0, 1, 2, 3 };
            string token = HashUtility.ComputeUrlSafeHash(data);

            Assert.StartsWith("lTwNKq-ltgFfHOG6fp1s_A", token);
            Assert.Equal(token, HashUtility.ComputeUrlSafeHash((byte[])data.Clone()));
            Assert.Null(HashUtility.ComputeUrlSafeHash((string)null));
        }
    }
}
