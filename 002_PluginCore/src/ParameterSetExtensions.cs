using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
public static class ParameterSetExtensions {
	public static IEnumerable<Parameter> SortedParameters<TKey>(this ParameterSet parameterSet, System.Func<Parameter, TKey> keySelector) {
		// A null or empty set returns null rather than an empty sequence.
		if (parameterSet == null || parameterSet.IsEmpty) {
			return null;
		}
		System.Func<Parameter, Parameter> func = param => param;
		// The results are sorted by key in descending order and materialised, so later changes to
		// the set are not reflected.
		return parameterSet.Cast<Parameter>().Select(func).OrderByDescending(keySelector).ToList();
	}
}
