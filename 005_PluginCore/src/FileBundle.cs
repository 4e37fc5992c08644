/*
 * Holds a string-keyed dictionary of byte arrays, keeping the caller's reference rather than a
 * copy.
 */
using System.Collections.Generic;

internal sealed class FileBundle
{
	public Dictionary<string, byte[]> Files;

	public FileBundle(Dictionary<string, byte[]> files)
	{
		this.Files = files;
	}
}
