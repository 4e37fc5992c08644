/*
 * Writes a contract for a root type to a stream. GenerateContract reports the types it references,
 * and each is written as a reference; then come the enum types the writer collected, and Complete
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class SchemaExporter
{
	public static void ExportTypes(Stream stream, Type rootType, string name, TextSubstitutor substitutor, IResolver resolver, bool flag)
	{
		TextSubstitutor textSubstitutor = substitutor;
		if (substitutor == null)
		{
			textSubstitutor = new TextSubstitutor();
			textSubstitutor.IsCaseSensitive = true;
		}

		IResolver typeResolver = resolver;
		if (resolver == null)
		{
			typeResolver = new DocumentBuilder();
		}

		var writer = new ArchiveExporter(textSubstitutor, stream, typeResolver, flag);

		HashSet<Type> referencedTypes;
		writer.GenerateContract(name, null, null, rootType, true, out referencedTypes, 0);

		var references = new Dictionary<string, string>();
		// Sorting by Name keeps the output order stable whatever the HashSet order, and one
		// references dictionary is shared across all calls.
		foreach (Type type in referencedTypes.OrderBy(t => t.Name))
		{
			writer.WriteTypeReference(type, references);
		}

		foreach (Type type in writer.EnumTypes.OrderBy(t => t.Name))
		{
			writer.WriteTypeSignature(type);
		}

		writer.Complete();
	}
}
