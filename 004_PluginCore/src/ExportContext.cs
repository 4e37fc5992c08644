/*
 * Holds the state of one export as plain mutable fields: names, the target building, files,
 * generated XML elements, placement values and two flags. No member checks or derives anything.
 * Getters return the stored references as they are, so a caller that changes a returned list
 * changes the context's own list.
 */
using Plugin.Interopability;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

internal sealed class ExportContext
{
    private String _FileName;

    private String _DisplayName;

    private BuildingModel _Building;

    /// <summary>
    /// Null until assigned; no list is created here.
    /// </summary>
    private List<PluginWeb_File> _Files;

    /// <summary>
    /// False until SetHasErrors(true) is called; nothing here sets it on its own.
    /// </summary>
    private Boolean _HasErrors;

    /// <summary>
    /// Null until SetXmlElements is called.
    /// </summary>
    private List<XElement> _XmlElements;

    private Vector3D _Origin;

    /// <summary>
    /// Zero until set, as for any double field, so scaling by it before assignment gives zero.
    /// </summary>
    private double _Scale;

    private Vector3D _Offset;

    /// <summary>
    /// False until SetIsDirty(true); changes to other members do not set it.
    /// </summary>
    private Boolean _IsDirty;

    public String FileName
    {
        get
        {
            return this._FileName;
        }

        set
        {
            this._FileName = value;
        }
    }

    public String DisplayName
    {
        get
        {
            return this._DisplayName;
        }

        set
        {
            this._DisplayName = value;
        }
    }

    public BuildingModel Building
    {
        get
        {
            return this._Building;
        }

        set
        {
            this._Building = value;
        }
    }

    public List<PluginWeb_File> Files
    {
        get
        {
            return this._Files;
        }

        set
        {
            this._Files = value;
        }
    }

    public Boolean GetHasErrors()
    {
        return this._HasErrors;
    }

    public void SetHasErrors(Boolean value)
    {
        this._HasErrors = value;
    }

    public List<XElement> GetXmlElements()
    {
        return this._XmlElements;
    }

    public void SetXmlElements(List<XElement> value)
    {
        this._XmlElements = value;
    }

    public Vector3D Origin
    {
        get
        {
            return this._Origin;
        }

        set
        {
            this._Origin = value;
        }
    }

    public double Scale
    {
        get
        {
            return this._Scale;
        }

        set
        {
            this._Scale = value;
        }
    }

    public Vector3D Offset
    {
        get
        {
            return this._Offset;
        }

        set
        {
            this._Offset = value;
        }
    }

    public Boolean GetIsDirty()
    {
        return this._IsDirty;
    }

    public void SetIsDirty(Boolean value)
    {
        this._IsDirty = value;
    }
}
