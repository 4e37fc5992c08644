    /// <summary>
    /// Holds an application identifier, an optional key and a schema version, and passes the
    /// service URL to the base with false. CreateEntry builds each RpcRequest from a method name
    /// and SchemaVersion, then attaches the identifier and key under two StringTable keys. Which
    /// constructor is used decides which of the two values are null.
    /// </summary>
    public sealed class ApplicationContext : ApplicationContextBase
    {
        protected string ApplicationId;
        protected string ApplicationKey;
        protected int SchemaVersion = 1;

        public ApplicationContext(string applicationIdentifier, string applicationKey, string serviceUrl) : base(serviceUrl, false)
        {
            ApplicationId = applicationIdentifier;
            ApplicationKey = applicationKey;
        }

        /// <summary>
        /// ApplicationKey stays null here, so CreateEntry passes null as the key value.
        /// </summary>
        public ApplicationContext(string applicationIdentifier, string serviceUrl) : base(serviceUrl, false)
        {
            ApplicationId = applicationIdentifier;
        }

        [System.Obsolete("Use constructor with 'applicationIdentifier'")]
        public ApplicationContext(string serviceUrl) : base(serviceUrl, false)
        {
            // CreateEntry passes null as the identifier for contexts built this way.
            ApplicationId = null;
        }

        protected ApplicationContextBase.RpcRequest CreateEntry(string method)
        {
            // SchemaVersion is 1, since none of the code here changes it.
            ApplicationContextBase.RpcRequest request = new ApplicationContextBase.RpcRequest(method, SchemaVersion);
            request.hyk(StringTable.cxg(-417480410), ApplicationId);
            request.hyk(StringTable.cxg(-417480438), ApplicationKey);
            return request;
        }
    }
