using PluginCore.RPC;

/// <summary>
/// One level of the host model as the export source reports it: the level's unique id (summary),
/// its name, the first view on it (author), its elevation in metres (version) and the box level it
/// is mapped to, if any.
/// </summary>
public sealed class PluginInfo
{
	public string Name;
	private string summary;
	private string author;
	private double version;
	private ViewLevel viewLevel;

	public string GetSummary() { return summary; }
	public void SetSummary(string value) { summary = value; }
	public string GetAuthor() { return author; }
	public void SetAuthor(string value) { author = value; }
	public double GetVersion() { return version; }
	public void SetVersion(double value) { version = value; }
	public ViewLevel GetViewLevel() { return viewLevel; }
	public void SetViewLevel(ViewLevel value) { viewLevel = value; }
}
