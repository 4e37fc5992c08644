/*
 * Wraps a set of remote actions behind typed C# calls, each offered three ways: a direct call, a
 * callback variant that reports through onCompleted or onError via PostWithCallback, and an
 * awaitable Task variant built on PostAsync_MVVMAsync. Every call starts in CreateRequest, which
 * puts the action name, the apiVersion field and the shared requestInfo object onto a new
 * RpcRequest. Action-specific parameters are then chained on with SetParam. Replies come back as
 * an XElement and are turned into the expected type by Deserializer.Deserialize, together with
 * _dateTime_MVVM.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;

/// <summary>
/// ComVisible(false) keeps this class out of the COM type library even when the assembly as a whole
/// is exposed to COM.
/// </summary>
[ComVisible(false)]
public class BuildingRpcClient : ApplicationContextBase
{
    /// <summary>
    /// Set once by the constructor and attached to every outgoing request, so all calls made
    /// through one instance carry the same caller context; a null value is passed along as is.
    /// </summary>
    protected RequestInfo requestInfo;
    /// <summary>
    /// CreateRequest reads this on each call, so a subclass that changes this protected field
    /// affects only requests built afterwards.
    /// </summary>
    protected int apiVersion = 1;

    /// <summary>
    /// The service address and the fixed false flag go straight to the base class; this class
    /// itself keeps only requestInfo.
    /// </summary>
    public BuildingRpcClient(RequestInfo requestInfo, string serviceUrl) : base(serviceUrl, false)
    {
        this.requestInfo = requestInfo;
    }
    /// <summary>
    /// Central request factory used by every public method: each request gets the action name, the
    /// current apiVersion and an object parameter named "requestInfo". Callers add their own
    /// parameters to the returned request, because SetParam returns the request for chaining.
    /// </summary>
    protected RpcRequest CreateRequest(string ActionName)
    {
        RpcRequest request = new RpcRequest(ActionName, apiVersion);
        request.SetObjectParam("requestInfo", requestInfo);

        return request;
    }

    /// <summary>
    /// Sends the SaveToken action with the integer under the wire key "token" and discards the
    /// XElement that comes back, so the caller learns nothing of the reply unless the post itself
    /// throws.
    /// </summary>
    public void SubmitIntValue(int fmProductID)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.SaveToken);
        PostAsync_MVVM(request.SetParam("token", fmProductID));
    }

    /// <summary>
    /// The integer is sent under "fmProductID" with the GetToken action and the reply is
    /// deserialized as a string; a null result from the deserializer becomes a null string rather
    /// than an exception.
    /// </summary>
    public string GetStringById(int fmProductID)
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.GetToken).SetParam("fmProductID", fmProductID));
        return (string)Deserializer.Deserialize(typeof(string), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// Asks for all buildings with no extra parameters and casts the deserialized object to the
    /// list type; if the deserializer yields some other type, the cast throws InvalidCastException.
    /// </summary>
    public List<FmBuildingInfo> GetBuildings()
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.FmBuildingGetAll));
        return (List<FmBuildingInfo>)Deserializer.Deserialize(typeof(List<FmBuildingInfo>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// The building code string goes out unchanged under the key "buildingCode", so an empty or
    /// null code reaches the server as given.
    /// </summary>
    public List<ProductItem> GetProducts(string buildingCode)
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.FmBuildingProductGet).SetParam("buildingCode", buildingCode));
        return (List<ProductItem>)Deserializer.Deserialize(typeof(List<ProductItem>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// Sends the category-groups action and returns its reply as a list of strings.
    /// </summary>
    public List<string> GetNames()
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.Revit_GetCategoryGroups));
        return (List<string>)Deserializer.Deserialize(typeof(List<string>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// The bool cast is an unboxing cast, so a null deserializer result throws
    /// NullReferenceException instead of returning false; callers cannot read a missing value as
    /// false.
    /// </summary>
    public bool CheckStatus()
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.GetUserAvailabilityStatus));
        return (bool)Deserializer.Deserialize(typeof(bool), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// Uses the FmCategories_Get action and reads the reply as a single string, not a list.
    /// </summary>
    public string GetServerName()
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.FmCategories_Get));
        return (string)Deserializer.Deserialize(typeof(string), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// The int parameter is called buildingCode here but travels under the key "fmBuildingID"; for
    /// example, GetRoomMappings(12) sends fmBuildingID=12 along with requestInfo.
    /// </summary>
    public List<RevitFmRoomMapping> GetRoomMappings(int buildingCode)
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.Revit_GetRoomMappings).SetParam("fmBuildingID", buildingCode));
        return (List<RevitFmRoomMapping>)Deserializer.Deserialize(typeof(List<RevitFmRoomMapping>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// Parameterless fetch through FmSystemAttribute_GetAll, deserialized as a list.
    /// </summary>
    public List<RPC_SystemAttribute> GetSystemAttributes()
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.FmSystemAttribute_GetAll));
        return (List<RPC_SystemAttribute>)Deserializer.Deserialize(typeof(List<RPC_SystemAttribute>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// Returns the reply of the GetGatewayDataPrefix action as a string.
    /// </summary>
    public string GetLabel()
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.GetGatewayDataPrefix));
        return (string)Deserializer.Deserialize(typeof(string), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// The installation code is sent under "installationCode" with the HasActiveFREContract action;
    /// the boolean result follows the same unboxing rule as CheckStatus.
    /// </summary>
    public bool ContainsName(string installationCode)
    {
        XElement request = PostAsync_MVVM(CreateRequest(RPC_ContractStrings.HasActiveFREContract).SetParam("installationCode", installationCode));
        return (bool)Deserializer.Deserialize(typeof(bool), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// Sends SaveUserInfo with the name under "userName"; as in SubmitIntValue, the reply is
    /// ignored.
    /// </summary>
    public void SubmitName(string userName)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.SaveUserInfo);
        PostAsync_MVVM(request.SetParam("userName", userName));
    }

    /// <summary>
    /// Each callback variant builds exactly the same request as its direct counterpart and hands it
    /// to PostWithCallback. This one uses the untyped overload, so onCompleted takes no value,
    /// while onError receives an Exception and an XElement.
    /// </summary>
    public void SubmitIntValueWithCallback(int fmProductID, Action<Exception, XElement> onError, Action onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.SaveToken).SetParam("token", fmProductID);
        PostWithCallback(request, onError, onCompleted);
    }

    /// <summary>
    /// The generic overload is given the result type, string here, which is how onCompleted
    /// receives a typed value instead of an XElement.
    /// </summary>
    public void GetStringByIdWithCallback(int fmProductID, Action<Exception, XElement> onError, Action<string> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.GetToken).SetParam("fmProductID", fmProductID);
        PostWithCallback<string>(request, onError, onCompleted);
    }

    public void GetBuildingsWithCallback(Action<Exception, XElement> onError, Action<List<FmBuildingInfo>> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.FmBuildingGetAll);
        PostWithCallback<List<FmBuildingInfo>>(request, onError, onCompleted);
    }

    public void GetProductsWithCallback(string buildingCode, Action<Exception, XElement> onError, Action<List<ProductItem>> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.FmBuildingProductGet).SetParam("buildingCode", buildingCode);
        PostWithCallback<List<ProductItem>>(request, onError, onCompleted);
    }

    public void GetNamesWithCallback(Action<Exception, XElement> onError, Action<List<string>> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.Revit_GetCategoryGroups);
        PostWithCallback<List<string>>(request, onError, onCompleted);
    }

    public void CheckStatusWithCallback(Action<Exception, XElement> onError, Action<bool> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.GetUserAvailabilityStatus);
        PostWithCallback<bool>(request, onError, onCompleted);
    }

    public void GetServerNameWithCallback(Action<Exception, XElement> onError, Action<string> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.FmCategories_Get);
        PostWithCallback<string>(request, onError, onCompleted);
    }

    /// <summary>
    /// Same key mapping as GetRoomMappings: the int goes out as "fmBuildingID".
    /// </summary>
    public void GetRoomMappingsWithCallback(int buildingCode, Action<Exception, XElement> onError, Action<List<RevitFmRoomMapping>> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.Revit_GetRoomMappings).SetParam("fmBuildingID", buildingCode);
        PostWithCallback<List<RevitFmRoomMapping>>(request, onError, onCompleted);
    }

    public void GetSystemAttributesWithCallback(Action<Exception, XElement> onError, Action<List<RPC_SystemAttribute>> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.FmSystemAttribute_GetAll);
        PostWithCallback<List<RPC_SystemAttribute>>(request, onError, onCompleted);
    }

    public void GetLabelWithCallback(Action<Exception, XElement> onError, Action<string> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.GetGatewayDataPrefix);
        PostWithCallback<string>(request, onError, onCompleted);
    }

    /// <summary>
    /// Same request as ContainsName; the bool reaches onCompleted through
    /// PostWithCallback&lt;bool&gt;.
    /// </summary>
    public void ContainsNameWithCallback(string installationCode, Action<Exception, XElement> onError, Action<bool> onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.HasActiveFREContract).SetParam("installationCode", installationCode);
        PostWithCallback<bool>(request, onError, onCompleted);
    }

    /// <summary>
    /// Uses the untyped overload again, as SubmitIntValueWithCallback does, because no reply value
    /// is handed to the caller.
    /// </summary>
    public void SubmitNameWithCallback(string userName, Action<Exception, XElement> onError, Action onCompleted)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.SaveUserInfo).SetParam("userName", userName);
        PostWithCallback(request, onError, onCompleted);
    }

    /// <summary>
    /// Awaitable form of SubmitIntValue: it awaits PostAsync_MVVMAsync for the SaveToken request
    /// and drops the reply, so the Task finishes when the post finishes and carries any exception
    /// the post raised.
    /// </summary>
    public async Task SubmitIntValueAsync(int fmProductID)
    {
        XElement xelement = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.SaveToken).SetParam("token", fmProductID));
    }

    /// <summary>
    /// Each async variant mirrors its direct counterpart: the reply is awaited, then deserialized
    /// with the same arguments after the await, so deserialization errors surface through the
    /// returned Task.
    /// </summary>
    public async Task<string> GetStringByIdAsync(int fmProductID)
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.GetToken).SetParam("fmProductID", fmProductID));
        return (string)Deserializer.Deserialize(typeof(string), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    public async Task<List<FmBuildingInfo>> GetBuildingsAsync()
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.FmBuildingGetAll));
        return (List<FmBuildingInfo>)Deserializer.Deserialize(typeof(List<FmBuildingInfo>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    public async Task<List<ProductItem>> GetProductsAsync(string buildingCode)
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.FmBuildingProductGet).SetParam("buildingCode", buildingCode));
        return (List<ProductItem>)Deserializer.Deserialize(typeof(List<ProductItem>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    public async Task<List<string>> GetNamesAsync()
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.Revit_GetCategoryGroups));
        return (List<string>)Deserializer.Deserialize(typeof(List<string>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// As in CheckStatus, a null deserializer result makes the unboxing cast throw, which faults
    /// the returned Task.
    /// </summary>
    public async Task<bool> CheckStatusAsync()
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.GetUserAvailabilityStatus));
        return (bool)Deserializer.Deserialize(typeof(bool), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    public async Task<string> GetServerNameAsync()
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.FmCategories_Get));
        return (string)Deserializer.Deserialize(typeof(string), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// Sends the int under "fmBuildingID", like the other room-mapping calls.
    /// </summary>
    public async Task<List<RevitFmRoomMapping>> GetRoomMappingsAsync(int buildingCode)
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.Revit_GetRoomMappings).SetParam("fmBuildingID", buildingCode));
        return (List<RevitFmRoomMapping>)Deserializer.Deserialize(typeof(List<RevitFmRoomMapping>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    public async Task<List<RPC_SystemAttribute>> GetSystemAttributesAsync()
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.FmSystemAttribute_GetAll));
        return (List<RPC_SystemAttribute>)Deserializer.Deserialize(typeof(List<RPC_SystemAttribute>), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    public async Task<string> GetLabelAsync()
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.GetGatewayDataPrefix));
        return (string)Deserializer.Deserialize(typeof(string), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    public async Task<bool> ContainsNameAsync(string installationCode)
    {
        XElement request = await PostAsync_MVVMAsync(CreateRequest(RPC_ContractStrings.HasActiveFREContract).SetParam("installationCode", installationCode));
        return (bool)Deserializer.Deserialize(typeof(bool), string.Empty, XmlValueSerializer.DbNullValue(), request, _dateTime_MVVM);
    }

    /// <summary>
    /// Builds the request first, then awaits the post with the "userName" parameter chained on; the
    /// reply is discarded.
    /// </summary>
    public async Task SubmitNameAsync(string userName)
    {
        RpcRequest request = CreateRequest(RPC_ContractStrings.SaveUserInfo);
        await PostAsync_MVVMAsync(request.SetParam("userName", userName));
    }
}
