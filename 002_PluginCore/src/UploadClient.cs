using System;

[System.Runtime.InteropServices.ComVisible(false)]
public class UploadClient : ApiClient {

	/// <summary>
	/// Read each time a request is built, so changing it affects only later requests.
	/// </summary>
	protected int	retryCount = 1;

	public UploadClient(string port) : base(port, null, false) {
	}

	protected ApiClient.ApiRequest BuildRequest(String protocol) {
		return new ApiClient.ApiRequest(protocol, retryCount);
	}

	public void PostText(string path, string content) {
		this.ExecuteRequest(BuildRequest(StringResolver.Decode(344067458)).AddAttribute(StringResolver.Decode(344067518), path).AddAttribute(StringResolver.Decode(344067503), content));
	}

	public void PostFile(byte[] shreddedData, string originalFileName, string size, string blueprint) {
		this.ExecuteRequest(
			BuildRequest(StringResolver.Decode(344067544))
				.AddValue(StringResolver.Decode(344067530), shreddedData)
				.AddAttribute(StringResolver.Decode(344067503), originalFileName)
				.AddAttribute(StringResolver.Decode(344067518), size)
				.AddAttribute(StringResolver.Decode(344067579), blueprint));
	}

	/// <summary>
	/// left and top go out as long attributes, so offsets beyond 2 GB are kept as they are.
	/// </summary>
	public void PostFileRange(byte[] shreddedData, String originalFileName, String size, long left, long top) {
		this.ExecuteRequest(
			BuildRequest(StringResolver.Decode(344067556))
				.AddValue(StringResolver.Decode(344067530), shreddedData)
				.AddAttribute(StringResolver.Decode(344067503), originalFileName)
				.AddAttribute(StringResolver.Decode(344067518), size)
				.AddAttribute<long>(StringResolver.Decode(344067099), left)
				.AddAttribute<long>(StringResolver.Decode(344067078), top));
	}

	/// <summary>
	/// Same fields as PostFileRange plus one extra string attribute; its attribute key matches the
	/// one PostFile uses for blueprint.
	/// </summary>
	public void PostFileRangeWithTag(byte[] shreddedData, String originalFileName, String size, long left, long top, string scale) {
		this.ExecuteRequest(
			BuildRequest(StringResolver.Decode(344067126))
				.AddValue(StringResolver.Decode(344067530), shreddedData)
				.AddAttribute(StringResolver.Decode(344067503), originalFileName)
				.AddAttribute(StringResolver.Decode(344067518), size)
				.AddAttribute<long>(StringResolver.Decode(344067099), left)
				.AddAttribute<long>(StringResolver.Decode(344067078), top)
				.AddAttribute(StringResolver.Decode(344067579), scale));
	}
}
