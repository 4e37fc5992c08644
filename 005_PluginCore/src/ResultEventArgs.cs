using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using PluginCore.RPC;
using SetupWizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

internal sealed class ResultEventArgs<T0> : EventArgs
{
	public string Label;

	public ShapeBase Source;

	public bool IsEnabled;

	public List<T0> Items;

	public List<T0> SelectedItems;

    public List<BoxCommentLocationModelClippingPlane> ClippingPlanes;

	public override string ToString()
	{
		return @"DEBUG_BIM360_SET_QUERY_EVENT_" + Label;
	}
}
