/*
 * Adapts the IFC upload page to the commit handler contract by forwarding each call unchanged to
 * the page, which supplies the source names, project name, commit check and applied configuration.
 */
using System.Collections.Generic;

internal sealed class CommitProxy : CommandModuleBase, ICommitHandler<string, List<string>>
{
	internal CommitProxy(IfcUploadPage page)
	{
		this.page = page;
	}

	public override string CommandsNamespace
	{
		get
		{
			return StringResolver.Decode(344133047);
		}
	}

	public void Commit(string choice)
	{
		this.page.ApplyIfcConfiguration(choice);
	}

	public bool CanCommit(string choice)
	{
		return this.page.IsNotEmpty(choice);
	}

	public List<string> Initialize()
	{
		return this.page.GetSourceNames();
	}

	public string GetDisplayName()
	{
		return this.page.GetProjectName();
	}

	private readonly IfcUploadPage page;
}
