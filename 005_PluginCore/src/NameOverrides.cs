    /// <summary>
    /// Supplies two name overrides for NameProviderBase, each returning a fixed string looked up
    /// from StringTable by a constant key.
    /// </summary>
    internal sealed class NameOverrides : NameProviderBase
    {
        [System.Runtime.CompilerServices.SpecialName]
        public override string __n87147915ccef93ea914a3889()
        {
            return StringTable.cxg(-417520931);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public override string __nd6fb66e48a85ff21b1c83596()
        {
            return StringTable.cxg(-417521111);
        }
    }
