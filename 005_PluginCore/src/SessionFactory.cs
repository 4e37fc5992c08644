/*
 * A factory that builds a ReportBuilder from the tag replacer and the class list.
 */
using System.Collections.Generic;

internal sealed class SessionFactory : CommandFactoryBase
{
    public ModelSource CreateModelSource(TagReplacer replacer, List<ClassInfo> classes, List<ConverterInfo> converters, int version)
    {
        return new ReportBuilder(replacer, classes);
    }
}
