/*
 * Builds a request element that asks for a CAD file to be opened in a chosen CAD program with a
 * saved viewer state. The constructor checks the inputs, and ToXml adds them as attributes to the
 * element the base descriptor produces.
 */
using System;
using System.IO;
using System.Xml.Linq;

internal sealed class ProgramRequestElement : PluginDescriptor
{
    public ProgramRequestElement(string viewerState, PluginCore.RPC.CADServiceCommandsCADProgramEnum cadProgramToOpenIn, string cadFileGuid)
    {
        if (string.IsNullOrWhiteSpace(viewerState))
        {
            throw new ArgumentNullException(ResourceDecoder.GetString(1125852558));
        }

        // Enum.IsDefined rejects casted integers that match no enum member.
        if (!Enum.IsDefined(typeof(PluginCore.RPC.CADServiceCommandsCADProgramEnum), cadProgramToOpenIn))
        {
            throw new ArgumentNullException(ResourceDecoder.GetString(1125852499));
        }

        if (cadFileGuid == null)
        {
            throw new ArgumentNullException(ResourceDecoder.GetString(1125852543));
        }

        // Only the hyphenated all-zero GUID text counts as empty here.
        if (cadFileGuid.Trim() == string.Empty || cadFileGuid == Guid.Empty.ToString())
        {
            throw new ArgumentException(ResourceDecoder.GetString(1125852443) + cadFileGuid);
        }

        // Only the file name is kept, so a path such as "C:\a\b.xml" is stored as "b.xml".
        this.viewerStateFileName = Path.GetFileName(viewerState);
        this.cadProgram = cadProgramToOpenIn;
        this.cadFileGuid = cadFileGuid;
    }

    public override string GetCommandName() => ResourceDecoder.GetString(1125784634);

    public override XElement ToXml()
    {
        XElement element = base.ToXml();

        element.SetAttributeValue(ResourceDecoder.GetString(1125783659), viewerStateFileName);
        // SetAttributeValue writes the enum through ToString, so the attribute holds the member
        // name.
        element.SetAttributeValue(ResourceDecoder.GetString(1125784621), this.cadProgram);
        element.SetAttributeValue(ResourceDecoder.GetString(1125784580), this.cadFileGuid);

        return element;
    }

    private readonly PluginCore.RPC.CADServiceCommandsCADProgramEnum cadProgram;

    private readonly string cadFileGuid;

    private readonly string viewerStateFileName;
}
