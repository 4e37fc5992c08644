using System.Collections.Generic;

/// <summary>
/// Routes commit requests for the IFC configuration choice to the page; the rules for accepting a
/// choice live in page.IsNotEmpty.
/// </summary>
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
		bool result = this.page.IsNotEmpty(choice);
		return result;
	}

	public List<string> Initialize()
	{
		List<string> result = this.page.GetSourceNames();
		return result;
	}

	public string GetDisplayName()
	{
		string result = this.page.GetProjectName();
		return result;
	}

	private readonly IfcUploadPage page;
}
