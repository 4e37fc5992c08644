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

internal sealed class ObjectSlot
{
	internal Float2 Handle;
	internal uint Slot;
	public ObjectSlot(Float2 handle, uint slot, Bounds2D bounds)
	{
		Handle = handle;
		Slot = slot;
	}
}
