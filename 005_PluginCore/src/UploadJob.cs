/*
 * Holds the state of one upload: the model's name, path and building, the files to send, parsed
 * XML elements, two Point3D values and a scale, plus processed and ready flags. Every member is
 * read and written through plain accessors with no checks.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

internal sealed class UploadJob
{
    private bool processed;
    private List<XElement> elements;
    private bool ready;

    public string ModelName { get; set; }

    public string ModelPath { get; set; }

    public BuildingModel Building { get; set; }

    public List<PluginWeb_File> Files { get; set; }

    public bool GetProcessed()
    {
        return this.processed;
    }

    public void SetProcessed(bool value)
    {
        this.processed = value;
    }

    public List<XElement> GetElements()
    {
        return this.elements;
    }

    public void SetElements(List<XElement> value)
    {
        this.elements = value;
    }

    public Point3D Options { get; set; }

    public double Scale { get; set; }

    public Point3D Layout { get; set; }

    public bool GetReady()
    {
        return this.ready;
    }

    public void SetReady(bool value)
    {
        this.ready = value;
    }
}
