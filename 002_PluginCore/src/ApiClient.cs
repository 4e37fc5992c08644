/*
 * Builds XML requests for a remote API, posts them over HTTP and checks the status attribute on
 * each XML reply. An ApiRequest holds the request element and any large byte values set aside as
 * attachments. CreateXmlString wraps the element in a versioned "root" document and
 * CreateFinalWebRequestUrl derives the URL from the server URL, API path, element name and
 * resource id. There are three send paths: synchronous CheckResponse, callback-based
 * ExecuteWithCallbacks, and task-based CheckResponseAsync. ExecuteWithCallbacks also counts
 * operations in flight and raises Idle when that count reaches zero. Each path treats a status
 * other than "ok" as a fault unless IsHandledError accepts it, and on "unauthorized" refreshes
 * authentication and retries once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

public abstract partial class ApiClient
{
    /// <summary>
    /// Runs once per process, before the first use of any ApiClient member, so the proxy setting
    /// applies to every request created afterwards.
    /// </summary>
    static ApiClient()
    {
        // Web requests do not pick up the default proxy credentials otherwise
        WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultNetworkCredentials;
    }

    string mApplication;
    string mDatabase;
    /// <summary>
    /// Static, so one value is shared by all clients. Only CheckResponse reads it; the callback and
    /// task-based paths always use HttpWebRequest.
    /// </summary>
    static bool sUseHttpClient;

    /// <summary>
    /// Milliseconds (60 seconds), copied onto each request when CreateDefaultWebRequest creates it,
    /// so a later change affects only requests created afterwards.
    /// </summary>
    protected int RequestTimeout = 60000;
    /// <summary>
    /// Converts reply elements into typed results for CallAsync&lt;T&gt; and the generic callback
    /// helpers.
    /// </summary>
    protected XmlObjectMapper Serializer = new NullableValueConverter();

    /// <summary>
    /// Raised by EndOperation when the count of callback operations in flight drops to zero.
    /// </summary>
    public EventHandler Idle;

    /// <summary>
    /// Callback operations in flight: BeginOperation adds one and EndOperation removes one. After
    /// Idle has been raised it holds -1, and BeginOperation then refuses to start.
    /// </summary>
    int mWebRequestCounter;

    /// <summary>
    /// A null argument leaves the URL or API path unset; a null database leaves the path segment
    /// out of every URL. useHttpClient is written to the static flag, so creating any client
    /// changes the send path for every existing client too.
    /// </summary>
    protected ApiClient(string application, string database, bool useHttpClient = false)
    {
        if (application != null)
            SetServerUrl(application);

        if (database != null)
            SetApiPath(database);

        SetTraceEnabled(useHttpClient);
    }

    /// <summary>
    /// Subclasses return true to accept a non-"ok" status. The synchronous and task paths then
    /// return the reply as if it were a success, while the callback path calls neither onSuccess
    /// nor onError.
    /// </summary>
    public virtual bool IsHandledError(
      string status, string description)
    {
        return false;
    }

    public string GetServerUrl()
    {
        return mApplication;
    }

    protected void SetServerUrl(string application)
    {
        mApplication = application;
    }

    public string GetApiPath()
    {
        return mDatabase;
    }

    protected void SetApiPath(string database)
    {
        mDatabase = database;
    }

    public static bool IsTraceEnabled()
    {
        return sUseHttpClient;
    }

    public static void SetTraceEnabled(bool useHttpClient)
    {
        sUseHttpClient = useHttpClient;
    }

    /// <summary>
    /// Called before the single retry on an "unauthorized" status. Without an override, this
    /// NotImplementedException leaves CheckResponse uncaught, and the callback path passes it to
    /// onError.
    /// </summary>
    protected virtual void RefreshAuthentication()
    {
        throw new NotImplementedException(
          "This method must be overriden to wait for all web requests to finish without blocking current synchronization context");
    }

    /// <summary>
    /// Each call must be matched by exactly one EndOperation; CallWithCallbacks relies on
    /// ExecuteWithCallbacks to make that call on every completion route.
    /// </summary>
    protected void BeginOperation()
    {
        if (mWebRequestCounter < 0)
            throw new Exception("mWebRequestCounter has been incremented before all WebRequests have completed. DataSever method must have been called without an EventHandler being attached to Idle event");

        Interlocked.Increment(ref mWebRequestCounter);
    }

    protected void EndOperation()
    {
        // A count of 0 or -1 here means an EndOperation without a matching BeginOperation, or a
        // call after Idle has already been raised.
        if (mWebRequestCounter <= 0)
            throw new InvalidOperationException("mWebRequestCounter is " + mWebRequestCounter + " due to EndAsyncWebRequest being called one to many times. This should not happen.");

        // Any exception from the decrement or from an Idle handler is swallowed, so it never
        // reaches the web-request callback that called EndOperation.
        try
        {
            Interlocked.Decrement(ref mWebRequestCounter);

            // With no Idle handler attached, the count simply rests at 0 and later operations can
            // start; the -1 marker is set only when Idle actually fires.
            if (mWebRequestCounter == 0 && Idle != null)
            {
                mWebRequestCounter = -1; // Prevent calling Idle more than once if called again (due to Interlocked being used instead of locks)

                Idle(this, new EventArgs());
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Writes the whole body before returning, so the caller only has to call GetResponse. A
    /// request with any attachment is sent as multipart form data; otherwise the plain XML is the
    /// body.
    /// </summary>
    protected HttpWebRequest CreateRequest(ApiRequest xmlTemplate)
    {
        KeyValuePair<string, string> pair = CreateXmlString(xmlTemplate);
        // Attachments are collected while values are added to the request, so this count is final
        // once building is complete.
        if (xmlTemplate.GetAttachments().Count > 0)
            return CreateMultipartRequest(pair.Key, pair.Value, xmlTemplate.GetAttachments());

        return CreateRequest(pair.Key, pair.Value);
    }

    protected virtual HttpWebRequest CreateRequest(string url, string xml)
    {
        HttpWebRequest request = CreateDefaultWebRequest(url);
        using (Stream stream = request.GetRequestStream())
        {
            CreateXmlWebRequest(stream, xml);
        }
        return request;
    }

    protected virtual HttpWebRequest CreateMultipartRequest(string url, string xml, Dictionary<string, byte[]> attachedFiles)
    {
        // A new boundary for each request; the same string goes into the Content-Type header and
        // between the body parts so the server can split them.
        string boundary = GetMultipartFormBoundary();
        HttpWebRequest request = CreateDefaultWebRequest(url, boundary);
        using (Stream stream = request.GetRequestStream())
        {
            CreateXmlWebRequest(stream, xml, attachedFiles, boundary);
        }
        return request;
    }

    /// <summary>
    /// Chooses plain or multipart exactly as CreateRequest does, but writes the body
    /// asynchronously. Failures in building the XML or the URL are thrown synchronously to the
    /// caller, not passed to onError.
    /// </summary>
    protected void BeginCreateRequest(ApiRequest xmlTemplate, Action<HttpWebRequest> onSuccess, Action<Exception> onError)
    {
        KeyValuePair<string, string> pair = CreateXmlString(xmlTemplate);
        if (xmlTemplate.GetAttachments().Count > 0)
            BeginCreateMultipartRequest(pair.Key, pair.Value, xmlTemplate.GetAttachments(), onSuccess, onError);
        else
            BeginCreateRequest(pair.Key, pair.Value, onSuccess, onError);
    }

    protected virtual void BeginCreateRequest(string url, string xml, Action<HttpWebRequest> onSuccess, Action<Exception> onError)
    {
        HttpWebRequest request = CreateDefaultWebRequest(url);

        // The body is written and onSuccess is called inside the completion callback, which may
        // run on a different thread from the caller.
        request.BeginGetRequestStream((r) => {
            try
            {
                using (Stream stream = request.EndGetRequestStream(r))
                {
                    CreateXmlWebRequest(stream, xml);
                }

                // onSuccess is inside the try, so an exception it throws is passed to onError;
                // ExecuteWithCallbacks relies on this to report a failing BeginGetResponse.
                if (onSuccess != null)
                    onSuccess(request);
            }
            catch (Exception e)
            {
                if (onError != null)
                    onError(e);
            }
        }, null);
    }

    protected virtual void BeginCreateMultipartRequest(string url, string xml, Dictionary<string, byte[]> attachedFiles, Action<HttpWebRequest> onSuccess, Action<Exception> onError)
    {
        string boundary = GetMultipartFormBoundary();
        HttpWebRequest request = CreateDefaultWebRequest(url, boundary);

        request.BeginGetRequestStream(r => {
            try
            {
                using (Stream stream = request.EndGetRequestStream(r))
                {
                    CreateXmlWebRequest(stream, xml, attachedFiles, boundary);
                }

                if (onSuccess != null)
                    onSuccess(request);
            }
            catch (Exception e)
            {
                if (onError != null)
                    onError(e);
            }
        }
        , null);
    }

    /// <summary>
    /// For ApiRequest("Items", 2) carrying the attribute id="7", the value is the declaration
    /// followed by &lt;root version="2"&gt;&lt;Items id="7" /&gt;&lt;/root&gt; on one line, and the
    /// key is the URL from CreateFinalWebRequestUrl.
    /// </summary>
    private KeyValuePair<string, string> CreateXmlString(ApiRequest xmlTemplate)
    {
        Utf8StringWriter stringWriter = new Utf8StringWriter();
        
        XDocument xDoc = new XDocument(new XElement("root"));
        xDoc.Root.SetAttributeValue("version", xmlTemplate.Version.ToString());

        // In LINQ to XML, an element with no parent is attached as is and one that already has a
        // parent is cloned. After the first call, Element therefore belongs to this document, and
        // CheckResponse reads Element.Document for that reason.
        xDoc.Root.Add(xmlTemplate.Element);
        xDoc.Save(stringWriter, SaveOptions.DisableFormatting);

        string xmlString = stringWriter.ToString();

        return new KeyValuePair<string, string>(CreateFinalWebRequestUrl(xmlTemplate), xmlString);
    }

    /// <summary>
    /// With server URL S, API path "data", element "Items" and resource id "7", the result is S +
    /// "/data/Items/7". A null path gives S + "/Items/7", and an empty or whitespace id is left
    /// off.
    /// </summary>
    private string CreateFinalWebRequestUrl(ApiRequest xmlTemplate)
    {
        StringBuilder strBuilder = new StringBuilder(GetServerUrl());

        if (GetApiPath() != null)
        {
            strBuilder.Append('/');
            strBuilder.Append(GetApiPath());
        }

        strBuilder.Append('/');
        strBuilder.Append(xmlTemplate.Element.Name);

        if (!string.IsNullOrWhiteSpace(xmlTemplate.GetResourceId()))
        {
            strBuilder.Append('/');
            strBuilder.Append(xmlTemplate.GetResourceId());
        }

        return strBuilder.ToString();
    }

    /// <summary>
    /// Every request is a POST; the two overloads differ only in Content-Type.
    /// </summary>
    private HttpWebRequest CreateDefaultWebRequest(string url)
    {
        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.CreateDefault(new Uri(url));
        request.Timeout = RequestTimeout;
        request.Method = "POST";
        request.ContentType = "text/xml";

        return request;
    }

    private HttpWebRequest CreateDefaultWebRequest(string url, string boundary)
    {
        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.CreateDefault(new Uri(url));
        request.Timeout = RequestTimeout;
        request.Method = "POST";
        request.ContentType = "multipart/form-data; boundary=" + boundary;

        return request;
    }

    /// <summary>
    /// Encoding.UTF8.GetBytes emits no byte-order mark, so the body starts directly with the XML
    /// declaration that Utf8StringWriter labels utf-8.
    /// </summary>
    private void CreateXmlWebRequest(Stream stream, string xml)
    {
        byte[] byteArray = Encoding.UTF8.GetBytes(xml);
        stream.Write(byteArray, 0, byteArray.Length);
    }

    /// <summary>
    /// Multipart body layout: an XML part named "xml", then one part per attachment keyed by name,
    /// then the closing boundary. A CRLF separates the XML text from the next boundary line.
    /// </summary>
    private void CreateXmlWebRequest(Stream stream, string xml, Dictionary<string, byte[]> attachedFiles, string boundary)
    {
        // Write xml
        string xmlFormString = string.Format("--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\"\r\nContent-Type: text/xml\r\n\r\n{1}\r\n", "xml", xml);
        // The XML part is UTF-8 encoded, while the boundary lines below are ASCII; the boundary
        // contains only ASCII letters and hex digits, so both encodings give the same bytes for
        // it.
        byte[] fileHeaderBytes = Encoding.UTF8.GetBytes(xmlFormString);
        stream.Write(fileHeaderBytes, 0, fileHeaderBytes.Length);

        // Write files
        byte[] formItemBytes = Encoding.ASCII.GetBytes("--" + boundary + "\r\n");
        byte[] trailingBytes = Encoding.ASCII.GetBytes("--" + boundary + "--");
        byte[] newLine = Encoding.ASCII.GetBytes("\r\n");

        string formDataTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: text/plain\r\n\r\n";
        // Each attachment's key is also its file name, and every part is declared text/plain
        // whatever its bytes are. Parts are written in the dictionary's enumeration order.
        foreach (KeyValuePair<string, byte[]> pair in attachedFiles)
        {
            stream.Write(formItemBytes, 0, formItemBytes.Length);

            string header = string.Format(formDataTemplate, pair.Key, pair.Key);
            byte[] headerBytes = Encoding.UTF8.GetBytes(header);
            stream.Write(headerBytes, 0, headerBytes.Length);

            stream.Write(pair.Value, 0, pair.Value.Length);

            stream.Write(newLine, 0, newLine.Length);
        }

        // The closing boundary is written with no CRLF after it.
        stream.Write(trailingBytes, 0, trailingBytes.Length);
    }

    /// <summary>
    /// The boundary suffix is the new Guid's hash code in lowercase hex, 1 to 8 digits: hash 6699
    /// gives "1a2b", and a negative hash such as -1 gives "ffffffff".
    /// </summary>
    private string GetMultipartFormBoundary()
    {
        Guid guid = Guid.NewGuid();
        int guidHashCode = guid.GetHashCode();

        string boundary = "LanroRexBoundary" + guidHashCode.ToString("x");

        return boundary;
    }

    /// <summary>
    /// Virtual entry point for synchronous calls; passing true allows one re-login and retry.
    /// </summary>
    protected virtual XElement ExecuteRequest(ApiRequest xmlTemplate)
    {
        return CheckResponse(xmlTemplate, true);
    }

    /// <summary>
    /// reloginOnUnauth is true on the first attempt and false on the retry, so there are at most
    /// two round trips. Status checks sit outside the try, so a ServiceFaultException is never
    /// rewrapped as a transport error.
    /// </summary>
    private XElement CheckResponse(ApiRequest xmlTemplate, bool reloginOnUnauth)
    {
        XElement responseNode = null;

        try
        {
            WebRequest webRequest = CreateRequest(xmlTemplate);

            // When the trace flag is set, the body is resent through WebFetcher from the request
            // document, so the stream already written by CreateRequest is not what the server
            // receives. Attachments are resent as a multipart body.
            if (IsTraceEnabled())
            {
                // This text is formatted and has no XML declaration, unlike the body built by
                // CreateXmlString. It relies on CreateRequest above having attached Element to a
                // document.
                var strRequest = xmlTemplate.Element.Document.ToString();
                var httpRequest = new HttpRequestMessage(new HttpMethod(webRequest.Method), webRequest.RequestUri);
                Dictionary<string, byte[]> attachments = xmlTemplate.GetAttachments();
                if (attachments.Count > 0)
                {
                    string boundary = GetMultipartFormBoundary();
                    using (MemoryStream body = new MemoryStream())
                    {
                        CreateXmlWebRequest(body, strRequest, attachments, boundary);
                        var content = new ByteArrayContent(body.ToArray());
                        content.Headers.TryAddWithoutValidation("Content-Type", "multipart/form-data; boundary=" + boundary);
                        httpRequest.Content = content;
                    }
                }
                else
                    httpRequest.Content = new StringContent(strRequest, Encoding.UTF8, "text/xml");

                WebFetcher fetcher = new WebFetcher();
                // Blocks the calling thread until the response stream is available.
                var responseStream = fetcher.EnsureSuccess(httpRequest).Content.ReadAsStreamAsync().GetAwaiter().GetResult();
                responseNode = XmlObjectMapper.LoadXml(responseStream);
            }
            else //use WebRequest
            {
                // This dispose both the web response and the stream
                using (WebResponse webResponse = webRequest.GetResponse())
                using (Stream stream = webResponse.GetResponseStream())
                {
                    responseNode = XmlObjectMapper.LoadXml(stream);
                }
            }
        }
        catch (Exception e)
        {
            WebException webException = e as WebException;
            string url = CreateFinalWebRequestUrl(xmlTemplate);
            // A connection failure counts as a timeout as well, so an unreachable host raises
            // ApiTimeoutException with the request URL.
            if (e is TimeoutException || (webException != null && (webException.Status == WebExceptionStatus.Timeout || webException.Status == WebExceptionStatus.ConnectFailure)))
                throw new ApiTimeoutException(e.Message, e, url);

            // Any other failure keeps the message and appends the WebException status when there
            // is one, such as "... Status: NameResolutionFailure".
            throw new ApiTransportException(e.Message + (webException == null ? string.Empty : " Status: "+ webException.Status), e, url);
        }

        // A reply without a status or status_descr attribute throws NullReferenceException here
        // rather than an API exception.
        string strResult = responseNode.Attribute("status").Value;
        string strResultDescr = responseNode.Attribute("status_descr").Value;

        if (strResult != "ok" && !IsHandledError(strResult, strResultDescr))
        {
            if (strResult == "unauthorized" && reloginOnUnauth)
            {
                RefreshAuthentication();
                // Passing false means a second "unauthorized" becomes a ServiceFaultException
                // instead of another refresh.
                return CheckResponse(xmlTemplate, false);  // Retry
            }

            string finalUrl = CreateFinalWebRequestUrl(xmlTemplate);
            // This path passes the URL but not the request element, so FaultXml stays null.
            throw new ServiceFaultException(strResult, strResultDescr, null, finalUrl);
        }

        return responseNode;
    }

    /// <summary>
    /// className becomes the element tag and action becomes the root's version attribute. Values
    /// are taken in pairs: {"a","1","b","2"} sets a="1" and b="2", while an odd-length array drops
    /// its last entry. Strings pick the non-generic overload, so a null value becomes "".
    /// </summary>
    protected XElement Call(int action, string className, string[] namesAndValues)
    {
        ApiRequest xmlTemplate = new ApiRequest(className, action);
        for (int i = 0; i < namesAndValues.Length-1; i += 2)
        {
            xmlTemplate.AddAttribute(namesAndValues[i], namesAndValues[i+1]);
        }

        return ExecuteRequest(xmlTemplate);
    }

    /// <summary>
    /// Counts the operation before starting it; ExecuteWithCallbacks ends it on each completion
    /// route, including the error routes.
    /// </summary>
    protected void CallWithCallbacks(ApiRequest xmlTemplate, Action<Exception, XElement> onError, Action<XElement> onSuccess)
    {
        BeginOperation();

        ExecuteWithCallbacks(xmlTemplate, onError, onSuccess, true);
    }

    /// <summary>
    /// A result reaches onSuccess with the reply, or onError with the exception and the request
    /// element. A status accepted by IsHandledError calls neither. Exceptions thrown by onError are
    /// swallowed, while those thrown by onSuccess are passed to onError.
    /// </summary>
    protected void ExecuteWithCallbacks(ApiRequest xmlTemplate, Action<Exception, XElement> onError, Action<XElement> onSuccess, bool reloginOnUnauth)
    {
        try
        {
            XElement node = null;

            BeginCreateRequest(xmlTemplate, (webRequest) =>
            {
                webRequest.BeginGetResponse((reqAsyncResult) =>
                {
                    try
                    {
                        // This dispose both the web response and the stream
                        using (WebResponse webResponse = webRequest.EndGetResponse(reqAsyncResult))
                        using (Stream stream = webResponse.GetResponseStream())
                        {
                            try
                            {
                                node = XmlObjectMapper.LoadXml(stream);
                            }
                            catch (Exception e)
                            {
                                // This exception also leaves the using block and reaches the outer
                                // catch below, so onError receives an ApiTransportException that
                                // wraps this one.
                                throw new ApiTransportException("Failed to parse response from server", e, null);
                            }

                            try
                            {
                                // Missing attributes or a throwing RefreshAuthentication land in
                                // the catch below and go to onError.
                                string strResult = node.Attribute("status").Value;
                                string strResultDescr = node.Attribute("status_descr").Value;

                                if (strResult != "ok")
                                {
                                    if (!IsHandledError(strResult, strResultDescr))
                                    {
                                        if (strResult == "unauthorized" && reloginOnUnauth)
                                        {
                                            RefreshAuthentication();

                                            ExecuteWithCallbacks(xmlTemplate, onError, onSuccess, false);
                                            // This return skips EndOperation at the end of the
                                            // callback. The nested call ends the operation
                                            // instead, so one BeginOperation still pairs with
                                            // exactly one EndOperation.
                                            return;
                                        }

                                        if (onError != null)
                                            onError(new ServiceFaultException(strResult, strResultDescr, null, CreateFinalWebRequestUrl(xmlTemplate)), xmlTemplate.Element);
                                    }
                                }
                                else
                                {
                                    if (onSuccess != null)
                                    {
                                        onSuccess(node);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                try
                                {
                                    if (onError != null)
                                        onError(e, xmlTemplate.Element);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Unlike the synchronous path, timeouts and connection failures here also
                        // arrive as ApiTransportException, and no URL is attached.
                        try
                        {
                            if (onError != null)
                                onError(new ApiTransportException(e.Message, e, null), xmlTemplate.Element);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Reached after success, a fault or a reported error, and skipped only by the
                    // retry return above.
                    EndOperation();
                }, null);
            }
            , (e) => {
                // This lambda runs when the body could not be written or when BeginGetResponse
                // threw synchronously inside onSuccess.
                try
                {
                    if (onError != null)
                        onError(new ApiTransportException("Failed to create web request: " + e.Message, e, null), xmlTemplate.Element);
                }
                finally
                {
                    EndOperation();
                }
            }
            );
        }
        catch (Exception e)
        {
            // Synchronous failures from BeginCreateRequest, such as an invalid URL, are reported
            // as ApiTimeoutException wrapping the original exception.
            try
            {
                try
                {
                    if (onError != null)
                        onError(new ApiTimeoutException(e.Message, e, null), xmlTemplate.Element);
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                EndOperation();
            }
        }
    }

    /// <summary>
    /// Awaited by CheckResponseAsync before its single retry; without an override an "unauthorized"
    /// reply surfaces as NotImplementedException.
    /// </summary>
    protected virtual Task RefreshAuthenticationAsync()
    {
        throw new NotImplementedException("This method is not implemented.");
    }

    /// <summary>
    /// Task-based counterpart of CreateRequest: the body is written after awaiting the request
    /// stream, so no thread waits on it.
    /// </summary>
    protected async Task<HttpWebRequest> CreateRequestAsync(ApiRequest xmlTemplate)
    {
        KeyValuePair<string, string> pair = CreateXmlString(xmlTemplate);
        if (xmlTemplate.GetAttachments().Count > 0)
            return await CreateMultipartRequestAsync(pair.Key, pair.Value, xmlTemplate.GetAttachments());

        return await CreateRequestAsync(pair.Key, pair.Value);
    }

    protected virtual async Task<HttpWebRequest> CreateRequestAsync(string url, string xml)
    {
        HttpWebRequest request = CreateDefaultWebRequest(url);

        using (Stream stream = await request.GetRequestStreamAsync())
        {
            CreateXmlWebRequest(stream, xml);
        }

        return request;
    }

    protected virtual async Task<HttpWebRequest> CreateMultipartRequestAsync(string url, string xml, Dictionary<string, byte[]> attachedFiles)
    {
        string boundary = GetMultipartFormBoundary();
        HttpWebRequest request = CreateDefaultWebRequest(url, boundary);

        using (Stream stream = await request.GetRequestStreamAsync())
        {
            CreateXmlWebRequest(stream, xml, attachedFiles, boundary);
        }

        return request;
    }

    protected async Task<XElement> ExecuteAsync(ApiRequest xmlTemplate)
    {
        return await CheckResponseAsync(xmlTemplate, true);
    }

    /// <summary>
    /// Follows the same rules as CheckResponse with two differences: transport exceptions carry no
    /// URL, and ServiceFaultException carries the request element as FaultXml but no URL.
    /// </summary>
    private async Task<XElement> CheckResponseAsync(ApiRequest xmlTemplate, bool reloginOnUnauth)
    {
        XElement responseNode = null;

        try
        {
            WebRequest webRequest = await CreateRequestAsync(xmlTemplate);
            // HttpWebRequest raises WebException for error HTTP status codes, so those go through
            // the catch below as transport errors.
            WebResponse webResponse = await webRequest.GetResponseAsync();

            // The stream is parsed on a thread-pool task, so the synchronous XML read does not run
            // on the caller's context.
            responseNode = await Task.Run(() =>
            {
                using (Stream stream = webResponse.GetResponseStream())
                {
                    return XmlObjectMapper.LoadXml(stream);
                }
            });
        }
        catch (Exception e)
        {
            WebException webException = e as WebException;
            if (e is TimeoutException || (webException != null && (webException.Status == WebExceptionStatus.Timeout || webException.Status == WebExceptionStatus.ConnectFailure)))
                throw new ApiTimeoutException(e.Message, e, null);

            throw new ApiTransportException(e.Message + (webException == null ? string.Empty : " Status: " + webException.Status), e, null);
        }

        string strResult = responseNode.Attribute("status").Value;
        string strResultDescr = responseNode.Attribute("status_descr").Value;

        if (strResult != "ok" && !IsHandledError(strResult, strResultDescr))
        {
            if (strResult == "unauthorized" && reloginOnUnauth)
            {
                await RefreshAuthenticationAsync();

                return await CheckResponseAsync(xmlTemplate, false);  // Retry
            }

            throw new ServiceFaultException(strResult, strResultDescr, xmlTemplate.Element, null);
        }

        return responseNode;
    }

    /// <summary>
    /// Returns before the reply arrives and gives the caller no task, so a failure cannot be caught
    /// around the call.
    /// </summary>
    protected async void CallAsync(ApiRequest xmlTemplate)
    {
        await ExecuteAsync(xmlTemplate);
    }

    protected async Task<T> CallAsync<T>(ApiRequest xmlTemplate)
    {
        XElement xResponse = await ExecuteAsync(xmlTemplate);
        // The whole reply element goes to Serializer with the requested type and the null marker
        // from XmlObjectMapper.DbNullValue; the cast throws if the converted object is not a T.
        return (T)Serializer.ReadMemberValue(typeof(T), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xResponse, StringResolver.Decode(344104121));
    }

    /// <summary>
    /// Converts the reply like CallAsync&lt;T&gt;. If conversion throws, the error reaches onError
    /// through the catch in ExecuteWithCallbacks.
    /// </summary>
    protected void CallWithCallbacks2<T>(ApiRequest xmlRequest, Action<Exception, XElement> onError, Action<T> onSuccess) where T : new()
    {
        CallWithCallbacks(xmlRequest, onError, (xResponse) =>
        {
            onSuccess((T)Serializer.ReadMemberValue(typeof(T), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xResponse, StringResolver.Decode(344104121)));
        });
    }

    /// <summary>
    /// The reply is discarded; onSuccess only signals that the status was "ok".
    /// </summary>
    protected void CallWithResultCallbacks(ApiRequest xmlRequest, Action<Exception, XElement> onError, Action onSuccess)
    {
        CallWithCallbacks(xmlRequest, onError, (response) =>
        {
            onSuccess();
        });
    }

    protected void CallWithResultCallbacks<T>(ApiRequest xmlRequest, Action<Exception, XElement> onError, Action<T> onSuccess)
    {
        CallWithCallbacks(xmlRequest, onError, (response) =>
        {
            onSuccess((T)Serializer.ReadMemberValue(typeof(T), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), response, StringResolver.Decode(344104121)));
        });
    }

    /// <summary>
    /// Base of the API exceptions; RequestUrl holds the URL when the throwing path knows it and
    /// null otherwise.
    /// </summary>
    public abstract class ApiExceptionBase : Exception
    {
        public string RequestUrl;

        public ApiExceptionBase(string message, string requestUrl, Exception innerException = null)
            : base(message, innerException)
        {
            RequestUrl = requestUrl;
        }
    }

    /// <summary>
    /// Message is the status description and ErrorCode the status. FaultXml holds the request
    /// element as text only when one is passed in.
    /// </summary>
    public class ServiceFaultException : ApiExceptionBase
    {
        public string ErrorCode;
        public string FaultXml;

        public ServiceFaultException(string errorCode, string message, XElement request = null, string requestUrl = null)
            : base(message, requestUrl, null)
        {
            ErrorCode = errorCode;
            FaultXml = request != null ? request.ToString() : null;
        }

        /// <summary>
        /// Combines ErrorCode and Message between two resolved strings and, unlike
        /// Exception.ToString, leaves out the stack trace and inner exception.
        /// </summary>
        public override string ToString()
        {
            return StringResolver.Decode(344104155) + ErrorCode + StringResolver.Decode(344078229) + Message;
        }
    }

    /// <summary>
    /// StringWriter reports UTF-16 by default, and XDocument.Save writes the writer's Encoding into
    /// the XML declaration; this makes the declaration say utf-8 to match the bytes actually sent.
    /// </summary>
    protected sealed class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }

    /// <summary>
    /// Fluent builder: the tag becomes the element name and the URL segment, Version goes to the
    /// root's version attribute, and large byte arrays are collected as attachments by its own
    /// serializer.
    /// </summary>
    protected sealed class ApiRequest
    {
        public XElement Element;
        public int Version;

        /// <summary>
        /// Set only through WithResourceId after UrlHelpers.RemoveInvalidChars, and appended to the
        /// URL as the last segment.
        /// </summary>
        string mUnescapedId;
        protected AttachmentSerializer Serializer = new AttachmentSerializer();

        public ApiRequest(string tag, int version = 1)
        {
            this.Element = new XElement(tag);
            this.Version = version;
        }

        public Dictionary<string, byte[]> GetAttachments()
        {
            return Serializer.Attachments;
        }

        public string GetResourceId()
        {
            return mUnescapedId;
        }

        private void SetId(string id)
        {
            mUnescapedId = id;
        }

        /// <summary>
        /// Serializes by the static type T, not the runtime type; byte arrays of 32 bytes or more
        /// become attachments instead of inline values.
        /// </summary>
        public ApiRequest AddValue<T>(string name, T value)
        {
            Serializer.WriteValue(typeof(T), name, value, Element, null);

            return this;
        }

        /// <summary>
        /// value.ToString() uses the current culture and throws for a null reference. Calls with a
        /// string, double or float argument pick the dedicated overloads below instead.
        /// </summary>
        public ApiRequest AddAttribute<T>(string name, T value)
        {
            Element.SetAttributeValue(name, value.ToString());

            return this;
        }

        public ApiRequest WithResourceId(string id)
        {
            SetId(UrlHelpers.RemoveInvalidChars(id));

            return this;
        }

        public ApiRequest AddAttribute(string name, string value)
        {
            Element.SetAttributeValue(name, value ?? string.Empty);

            return this;
        }

        /// <summary>
        /// Invariant culture keeps the decimal point fixed: 1234.5 becomes "1234.5" even under a
        /// culture that uses a comma.
        /// </summary>
        public ApiRequest AddAttribute(string name, double value)
        {
            Element.SetAttributeValue(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));

            return this;
        }

        public ApiRequest AddAttribute(string name, float value)
        {
            Element.SetAttributeValue(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));

            return this;
        }

        protected sealed class AttachmentSerializer : NullableValueConverter
        {
            public Dictionary<string, byte[]> Attachments = new Dictionary<string, byte[]>();

            public AttachmentSerializer()
            {
            }

            /// <summary>
            /// Arrays under 32 bytes are written inline by the base converter. Larger ones are
            /// stored under a key made from a resolved prefix plus the current count, so the first
            /// is prefix + "0" and the second prefix + "1". The attribute then holds a second
            /// resolved prefix followed by that key. data must not be null, since its Length is
            /// read first.
            /// </summary>
            protected override void WriteBytes(XElement element, string name, byte[] data)
            {
                if (data.Length < 32)
                {
                    base.WriteBytes(element, name, data);
                    return;
                }

                string key = StringResolver.Decode(344109328) + Attachments.Count.ToString();
                element.SetAttributeValue(name, StringResolver.Decode(344094366) + key);
                // Entries are never removed, so the growing count keeps keys unique within one
                // request.
                Attachments[key] = data;
            }
        }
    }
}
