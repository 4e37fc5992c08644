/*
 * Turns a set of remote commands into typed C# calls. Each command method builds its request
 * through CreateRequest, which sets ApiVersion and adds the RequestInfo given at construction. The
 * method may then add one attribute and passes the request to the inherited ApiClient transport.
 * Every command comes in three forms that share the same command and attribute names: a blocking
 * call through ExecuteRequest, a delegate-based call through CallWithResultCallbacks, and an
 * awaitable call through ExecuteAsync. The blocking and awaitable forms turn the XML reply into a
 * typed value with Serializer.ReadMemberValue, always reading it with the same member-name
 * arguments. Renaming a command or attribute means changing it in all three forms.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using PluginCore.RPC;

/// <summary>
/// ComVisible(false) keeps this public class out of COM type exposure, even if the assembly as a
/// whole is marked COM-visible.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public class FmRpcClient : ApiClient
{
    /// <summary>
    /// The context object sent with every request. The constructor sets it once and CreateRequest
    /// reads it, so all calls made on one instance carry the same value.
    /// </summary>
    protected RequestInfo RequestInfo = null;
    /// <summary>
    /// The version number passed to every ApiRequest this client creates. It is 1 unless a subclass
    /// changes it, since the field is protected.
    /// </summary>
    protected int ApiVersion = 1;
    /// <summary>
    /// Passes the server address on to ApiClient and keeps user for CreateRequest. Nothing here
    /// checks user for null.
    /// </summary>
    public FmRpcClient(RequestInfo user, string serverURL)
        : base(serverURL, null, false)
    {
        RequestInfo = user;
    }

    /// <summary>
    /// Creates a new ApiRequest on each call, so each caller chains its own attributes onto a
    /// request that no other call holds.
    /// </summary>
    protected ApiRequest CreateRequest(string commandName)
    {
        ApiRequest req = new ApiRequest(commandName, ApiVersion);
        // The stored RequestInfo is added as a typed value under a fixed resolved key. This
        // happens before the caller chains on any command-specific attribute.
        req.AddValue<RequestInfo>(StringResolver.Decode(344138837), RequestInfo);
        return req;
    }

    public void SetIntParameter(int index)
    {
        // Sends the index as an int attribute and blocks until ExecuteRequest returns. The method
        // returns nothing, so a failure can reach the caller only as an exception.
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139507)).AddAttribute<int>(StringResolver.Decode(344139497), index));
    }
    public string GetStringValue(int index)
    {
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139010)).AddAttribute<int>(StringResolver.Decode(344139047), index));
        // The type passed as the first argument tells ReadMemberValue what to build from the
        // reply, and the cast that follows must name that same type. The member-name arguments and
        // the DbNullValue argument are identical in every reader in this class.
        return (string)Serializer.ReadMemberValue(typeof(string), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public List<FmBuildingInfo> GetBuildings()
    {
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139122)));
        // This command sends no attribute beyond the RequestInfo added by CreateRequest.
        // FmBuildingInfo must appear in both the typeof argument and the cast.
        return (List<FmBuildingInfo>)Serializer.ReadMemberValue(typeof(List<FmBuildingInfo>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public List<ProductItem> GetProducts(string spaceType)
    {
        // spaceType goes through the non-generic AddAttribute overload. The int parameters
        // elsewhere use AddAttribute<int> instead.
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139093)).AddAttribute(StringResolver.Decode(344102632), spaceType));
        return (List<ProductItem>)Serializer.ReadMemberValue(typeof(List<ProductItem>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public List<string> GetStringList()
    {
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139113)));
        return (List<string>)Serializer.ReadMemberValue(typeof(List<string>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public bool GetBoolean()
    {
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139139)));
        // Unboxing to bool throws InvalidCastException if ReadMemberValue returns null or anything
        // other than a boxed bool. A reply without a usable value therefore surfaces as an
        // exception, not as false.
        return (bool)Serializer.ReadMemberValue(typeof(bool), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public string GetTitle()
    {
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344115645)));
        return (string)Serializer.ReadMemberValue(typeof(string), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public List<RevitFmRoomMapping> GetRoomMappings(int typeId)
    {
        // typeId is sent as an int attribute, the same way SetIntParameter and GetStringValue send
        // their index, but under its own resolved attribute name.
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139196)).AddAttribute<int>(StringResolver.Decode(344139224), typeId));
        return (List<RevitFmRoomMapping>)Serializer.ReadMemberValue(typeof(List<RevitFmRoomMapping>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public List<RPC_SystemAttribute> GetSystemAttributes()
    {
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139248)));
        return (List<RPC_SystemAttribute>)Serializer.ReadMemberValue(typeof(List<RPC_SystemAttribute>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public string GetDescription()
    {
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344139240)));
        return (string)Serializer.ReadMemberValue(typeof(string), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public bool HasItem(string path)
    {
        // path is sent as a string attribute. The answer is unboxed to bool, so a missing or
        // non-boolean result throws instead of reading as false.
        XElement xml = this.ExecuteRequest(CreateRequest(StringResolver.Decode(344138781)).AddAttribute(StringResolver.Decode(344089389), path));
        return (bool)Serializer.ReadMemberValue(typeof(bool), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public void SetStringParameter(string path)
    {
        // The method returns nothing, so a failure can reach the caller only as an exception from
        // ExecuteRequest.
        ExecuteRequest(CreateRequest(StringResolver.Decode(344138800)).AddAttribute(StringResolver.Decode(344138795), path));
    }

    // async calls
    public void SetIntParameterCallback(int index, Action<Exception, XElement> onRelayException, Action onEmit)
    {
        // Builds exactly the request that SetIntParameter sends. The outcome goes to the delegates
        // instead of a return value, and onEmit takes no argument because this command yields no
        // value.
        ApiRequest req = CreateRequest(StringResolver.Decode(344139507)).AddAttribute<int>(StringResolver.Decode(344139497), index);
        this.CallWithResultCallbacks(req, onRelayException, onEmit);
    }

    public void GetStringValueCallback(int index, Action<Exception, XElement> onRelayException, Action<string> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139010)).AddAttribute<int>(StringResolver.Decode(344139047), index);
        // The type argument tells CallWithResultCallbacks which type onSuccess expects. This
        // method does no reply parsing itself.
        this.CallWithResultCallbacks<string>(req, onRelayException, onSuccess);
    }

    public void GetBuildingsCallback(Action<Exception, XElement> onRelayException, Action<List<FmBuildingInfo>> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139122));
        // Same request as GetBuildings; the list type named here must match the one onSuccess
        // accepts.
        this.CallWithResultCallbacks<List<FmBuildingInfo>>(req, onRelayException, onSuccess);
    }

    public void GetProductsCallback(string spaceType, Action<Exception, XElement> onRelayException, Action<List<ProductItem>> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139093)).AddAttribute(StringResolver.Decode(344102632), spaceType);
        // spaceType is attached exactly as in GetProducts, so both forms send the same attribute.
        this.CallWithResultCallbacks<List<ProductItem>>(req, onRelayException, onSuccess);
    }
    public void GetStringListCallback(Action<Exception, XElement> onRelayException, Action<List<string>> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139113));
        this.CallWithResultCallbacks<List<string>>(req, onRelayException, onSuccess);
    }
    public void GetBooleanCallback(Action<Exception, XElement> onRelayException, Action<bool> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139139));
        this.CallWithResultCallbacks<bool>(req, onRelayException, onSuccess);
    }
    public void GetTitleCallback(Action<Exception, XElement> onRelayException, Action<string> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344115645));
        this.CallWithResultCallbacks<string>(req, onRelayException, onSuccess);
    }

    public void GetRoomMappingsCallback(int typeId, Action<Exception, XElement> onRelayException, Action<List<RevitFmRoomMapping>> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139196)).AddAttribute<int>(StringResolver.Decode(344139224), typeId);
        // Mirrors GetRoomMappings, including the int attribute for typeId.
        this.CallWithResultCallbacks<List<RevitFmRoomMapping>>(req, onRelayException, onSuccess);
    }

    public void GetSystemAttributesCallback(Action<Exception, XElement> onRelayException, Action<List<RPC_SystemAttribute>> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139248));
        this.CallWithResultCallbacks<List<RPC_SystemAttribute>>(req, onRelayException, onSuccess);
    }
    public void GetDescriptionCallback(Action<Exception, XElement> onRelayException, Action<string> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139240));
        this.CallWithResultCallbacks<string>(req, onRelayException, onSuccess);
    }
    public void HasItemCallback(string path, Action<Exception, XElement> onRelayException, Action<bool> onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344138781)).AddAttribute(StringResolver.Decode(344089389), path);
        // The string attribute for path matches HasItem, and the boolean answer is delivered
        // through onSuccess.
        this.CallWithResultCallbacks<bool>(req, onRelayException, onSuccess);
    }
    public void SetStringParameterCallback(string path, Action<Exception, XElement> onRelayException, Action onSuccess)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344138800)).AddAttribute(StringResolver.Decode(344138795), path);
        // Uses the non-generic CallWithResultCallbacks, as SetIntParameterCallback does, because
        // this command produces no value to pass to onSuccess.
        this.CallWithResultCallbacks(req, onRelayException, onSuccess);
    }

    // async/await calls
    public async Task SetIntParameterAsync(int index)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139507)).AddAttribute<int>(StringResolver.Decode(344139497), index);
        // Because the call is awaited, any exception from ExecuteAsync is stored in the returned
        // Task and rethrown at the caller's await. The reply is not read.
        XElement xml = await ExecuteAsync(req);
    }

    public async Task<string> GetStringValueAsync(int index)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139010)).AddAttribute<int>(StringResolver.Decode(344139047), index);
        XElement xml = await ExecuteAsync(req);
        // Parsing runs after the await, with no ConfigureAwait. If a SynchronizationContext was
        // captured, for example the UI thread, the parsing runs back on it.
        return (string)Serializer.ReadMemberValue(typeof(string), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public async Task<List<FmBuildingInfo>> GetBuildingsAsync()
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139122));
        XElement xml = await ExecuteAsync(req);
        // Same command and same reading as GetBuildings, done after the awaited reply arrives.
        return (List<FmBuildingInfo>)Serializer.ReadMemberValue(typeof(List<FmBuildingInfo>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public async Task<List<ProductItem>> GetProductsAsync(string spaceType)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139093)).AddAttribute(StringResolver.Decode(344102632), spaceType);
        XElement xml = await ExecuteAsync(req);
        // spaceType is attached as in the blocking and callback forms before the request is
        // awaited.
        return (List<ProductItem>)Serializer.ReadMemberValue(typeof(List<ProductItem>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public async Task<List<string>> GetStringListAsync()
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139113));
        XElement xml = await ExecuteAsync(req);
        return (List<string>)Serializer.ReadMemberValue(typeof(List<string>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public async Task<bool> GetBooleanAsync()
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139139));
        XElement xml = await ExecuteAsync(req);
        // The same bool unboxing rule as GetBoolean applies. A missing or non-boolean value faults
        // the returned Task with InvalidCastException.
        return (bool)Serializer.ReadMemberValue(typeof(bool), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public async Task<string> GetTitleAsync()
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344115645));
        XElement xml = await ExecuteAsync(req);
        return (string)Serializer.ReadMemberValue(typeof(string), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public async Task<List<RevitFmRoomMapping>> GetRoomMappingsAsync(int typeId)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139196)).AddAttribute<int>(StringResolver.Decode(344139224), typeId);
        XElement xml = await ExecuteAsync(req);
        // The read matches GetRoomMappings. The typeof argument and the cast must both name
        // List<RevitFmRoomMapping>.
        return (List<RevitFmRoomMapping>)Serializer.ReadMemberValue(typeof(List<RevitFmRoomMapping>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }

    public async Task<List<RPC_SystemAttribute>> GetSystemAttributesAsync()
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139248));
        XElement xml = await ExecuteAsync(req);
        // Same command and same reading as GetSystemAttributes.
        return (List<RPC_SystemAttribute>)Serializer.ReadMemberValue(typeof(List<RPC_SystemAttribute>), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public async Task<string> GetDescriptionAsync()
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344139240));
        XElement xml = await ExecuteAsync(req);
        return (string)Serializer.ReadMemberValue(typeof(string), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public async Task<bool> HasItemAsync(string path)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344138781)).AddAttribute(StringResolver.Decode(344089389), path);
        XElement xml = await ExecuteAsync(req);
        // Unboxing to bool makes a missing result fault the Task instead of yielding false.
        return (bool)Serializer.ReadMemberValue(typeof(bool), StringResolver.Decode(344073381), XmlObjectMapper.DbNullValue(), xml, StringResolver.Decode(344104121));
    }
    public async Task SetStringParameterAsync(string path)
    {
        ApiRequest req = CreateRequest(StringResolver.Decode(344138800)).AddAttribute(StringResolver.Decode(344138795), path);
        // The returned Task completes when ExecuteAsync does. The reply is neither kept nor read.
        await ExecuteAsync(req);
    }
}
