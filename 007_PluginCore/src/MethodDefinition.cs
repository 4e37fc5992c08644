using System.Collections.Generic;

internal sealed class MethodDefinition
{
    public string outputPath;
    public List<ColumnDefinition> entries;
    public bool includeHidden;
    public bool flatten;
    public ParameterDescriptor format;
    public string prefix;
    public bool overwrite;
    public bool verbose;
}
