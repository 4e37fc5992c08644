using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;

public static class ParameterExtensions
{
    /// <summary>
    /// Returns null, not an empty sequence, for a null or empty set.
    /// </summary>
    public static IEnumerable<Parameter> OrderByKeyDescending<TKey>(this ParameterSet parameters, Func<Parameter, TKey> keySelector)
    {
        if (parameters == null || parameters.IsEmpty)
        {
            return null;
        }

        return parameters
            .Cast<Parameter>()
            .Select((Parameter app) => app)
            .OrderByDescending(keySelector)
            .ToList();
    }
}
