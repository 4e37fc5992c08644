/// <summary>
/// Client for the upload requests; every request is stamped with apiVersion, so changing it after
/// construction affects later requests only.
/// </summary>
public class FileUploadClient : ApiClient {
	protected int apiVersion = 1;
	public FileUploadClient(string exportFolderPath) : base(exportFolderPath, null, false) {
	}
	protected ApiClient.ApiRequest CreateRequest(string requestName) {
		var request = new ApiClient.ApiRequest(requestName, apiVersion);
		return request;
	}
	/// <summary>
	/// Registers a reference file with its hash before any of its bytes are sent.
	/// </summary>
	public void SendMetadata(string referenceFile, string referenceFileHash) {
		var request = CreateRequest(StringResolver.Decode(344067458));
		var fileKey = StringResolver.Decode(344067518);
		ExecuteRequest(request.AddAttribute(fileKey, referenceFile).AddAttribute(StringResolver.Decode(344067503), referenceFileHash));
	}
	/// <summary>
	/// Sends a whole file in one request, tagged with the same hash and file key that SendMetadata
	/// uses.
	/// </summary>
	public void SendBytes(byte[] data, string referenceFileHash, string referenceFile, string contentType) {
		var request = CreateRequest(StringResolver.Decode(344067544));
		var dataKey = StringResolver.Decode(344067530);
		ExecuteRequest(request.AddValue<byte[]>(dataKey, data).AddAttribute(StringResolver.Decode(344067503), referenceFileHash).AddAttribute(StringResolver.Decode(344067518), referenceFile).AddAttribute(StringResolver.Decode(344067579), contentType));
	}
	/// <summary>
	/// Sends one slice of a file; offset and length describe where data sits in the whole file.
	/// </summary>
	public void SendRange(byte[] data, string referenceFileHash, string referenceFile, long offset, long length) {
		var request = CreateRequest(StringResolver.Decode(344067556));
		var dataKey = StringResolver.Decode(344067530);
		ExecuteRequest(request.AddValue<byte[]>(dataKey, data).AddAttribute(StringResolver.Decode(344067503), referenceFileHash).AddAttribute(StringResolver.Decode(344067518), referenceFile).AddAttribute<long>(StringResolver.Decode(344067099), offset).AddAttribute<long>(StringResolver.Decode(344067078), length));
	}
	/// <summary>
	/// Same as SendRange, plus the content type carried on the slice.
	/// </summary>
	public void SendRangeWithType(byte[] data, string referenceFileHash, string referenceFile, long offset, long length, string contentType) {
		var request = CreateRequest(StringResolver.Decode(344067126));
		var dataKey = StringResolver.Decode(344067530);
		ExecuteRequest(request.AddValue<byte[]>(dataKey, data).AddAttribute(StringResolver.Decode(344067503), referenceFileHash).AddAttribute(StringResolver.Decode(344067518), referenceFile).AddAttribute<long>(StringResolver.Decode(344067099), offset).AddAttribute<long>(StringResolver.Decode(344067078), length).AddAttribute(StringResolver.Decode(344067579), contentType));
	}
}
