/// <summary>
/// Class FormUploader.
/// Sends form fields, files and file chunks through the rest client.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public class FormUploader : ApiClient
{
    /// <summary>
    /// CreateRequest puts this version on every request, and a subclass can change it before
    /// sending.
    /// </summary>
    protected int ApiVersion = 1;

    /// <summary>
    /// Initializes a new instance of the <see cref="FormUploader" /> class.
    /// </summary>
    /// <param name="requestPath">The request path.</param>
    public FormUploader(string requestPath) : base(requestPath, null, false) { }

    /// <summary>
    /// Returns a request with the defined request path.
    /// </summary>
    /// <param name="requestPath">The request path.</param>
    /// <returns>ApiClient.ApiRequest.</returns>
    protected ApiClient.ApiRequest CreateRequest(string requestPath)
    {
        var request = new ApiClient.ApiRequest(requestPath, ApiVersion);
        return request;
    }

    /// <summary>
    /// Sends a single form field.
    /// </summary>
    /// <param name="name">The field name value.</param>
    /// <param name="value">The field value.</param>
    public void SendField(string name, string value)
    {
        // The endpoint and parameter names come from ResourceStrings by id. The name and value ids
        // are the same in every method here, so the server sees the same keys for them.
        ExecuteRequest(CreateRequest(ResourceStrings.GetString(445973334))
            .AddAttribute(ResourceStrings.GetString(445973354), name)
            .AddAttribute(ResourceStrings.GetString(445973371), value));
    }

    /// <summary>
    /// Sends a whole file.
    /// </summary>
    /// <param name="data">The file content.</param>
    /// <param name="value">The field value.</param>
    /// <param name="name">The field name value.</param>
    /// <param name="tag">The tag.</param>
    public void SendFile(byte[] data, string value, string name, string tag)
    {
        // The whole file goes in one request, under the same file-parameter id the chunk methods
        // use.
        ExecuteRequest(CreateRequest(ResourceStrings.GetString(445973260))
            .AddValue<byte[]>(ResourceStrings.GetString(445973278), data)
            .AddAttribute(ResourceStrings.GetString(445973371), value)
            .AddAttribute(ResourceStrings.GetString(445973354), name)
            .AddAttribute(ResourceStrings.GetString(445973295), tag));
    }

    /// <summary>
    /// Sends a chunk of a file.
    /// </summary>
    /// <param name="data">The chunk content.</param>
    /// <param name="value">The field value.</param>
    /// <param name="name">The field name value.</param>
    /// <param name="offset">The chunk offset.</param>
    /// <param name="length">The total length.</param>
    public void SendFileChunk(byte[] data, string value, string name, long offset, long length)
    {
        // offset is where this chunk starts and length is the total file length, not the chunk
        // size. For example, the last chunk of a 2500-byte file sent in 1000-byte pieces has
        // offset 2000, 500 bytes of data and length 2500.
        ExecuteRequest(CreateRequest(ResourceStrings.GetString(445973296))
            .AddValue<byte[]>(ResourceStrings.GetString(445973278), data)
            .AddAttribute(ResourceStrings.GetString(445973371), value)
            .AddAttribute(ResourceStrings.GetString(445973354), name)
            .AddAttribute(ResourceStrings.GetString(445973199), offset)
            .AddAttribute(ResourceStrings.GetString(445973202), length));
    }

    /// <summary>
    /// Sends a chunk of a file with a tag.
    /// </summary>
    /// <param name="data">The chunk content.</param>
    /// <param name="value">The field value.</param>
    /// <param name="name">The field name value.</param>
    /// <param name="offset">The chunk offset.</param>
    /// <param name="length">The total length.</param>
    /// <param name="tag">The tag.</param>
    public void SendFileChunkWithTag(byte[] data, string value, string name, long offset, long length, string tag)
    {
        // This sends the same fields as SendFileChunk plus the tag, to its own endpoint id.
        ExecuteRequest(CreateRequest(ResourceStrings.GetString(445973218))
            .AddValue<byte[]>(ResourceStrings.GetString(445973278), data)
            .AddAttribute(ResourceStrings.GetString(445973371), value)
            .AddAttribute(ResourceStrings.GetString(445973354), name)
            .AddAttribute(ResourceStrings.GetString(445973199), offset)
            .AddAttribute(ResourceStrings.GetString(445973202), length)
            .AddAttribute(ResourceStrings.GetString(445973295), tag));
    }
}
