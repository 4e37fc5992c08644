/*
 * Builds the scene node that names a CAD program and a load id for a model file. The constructor
 * validates and stores the data, and ToXElement adds it to the base element.
 */
using System;
using System.IO;
using System.Xml.Linq;
using PluginCore.RPC;

internal sealed class CadProgramCommand : SceneNode
{
	private readonly CADServiceCommandsCADProgramEnum program;
	private readonly string loadGuid;
	private readonly string fileName;

	public CadProgramCommand(string modelPath, CADServiceCommandsCADProgramEnum program, string loadGuid)
	{
		if (string.IsNullOrWhiteSpace(modelPath))
			throw new ArgumentNullException(nameof(modelPath));
		// Rejects numeric values that were cast to the enum but match none of its members.
		if (!Enum.IsDefined(typeof(CADServiceCommandsCADProgramEnum), program))
			throw new ArgumentNullException(nameof(program));
		if (loadGuid == null)
			throw new ArgumentNullException(nameof(loadGuid));
		// Rejects the all-zero GUID text and whitespace-only ids; the text is not otherwise
		// checked as a GUID.
		if (loadGuid == Guid.Empty.ToString() || loadGuid.Trim() == string.Empty)
			throw new ArgumentException("Invalid load id: " + loadGuid);

		// Only the file name is kept, so "C:\models\a.dwg" becomes "a.dwg".
		fileName = Path.GetFileName(modelPath);
		this.program = program;
		this.loadGuid = loadGuid;
	}

	public override string GetNodeName()
	{
		return "CadProgram";
	}

	public override XElement ToXElement()
	{
		XElement element = base.ToXElement();
		element.SetAttributeValue("file", fileName);
		// The enum is written as its member name.
		element.SetAttributeValue("program", program);
		element.SetAttributeValue("loadGuid", loadGuid);
		return element;
	}
}
