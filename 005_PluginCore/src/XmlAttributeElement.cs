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

internal sealed class XmlAttributeElement : FileReference2
{
    public XmlAttributeElement(string path) : base(path)
    {
    }

    public string AttributeValue;
	public override XElement ToXmlBasic(Point3D point)
	{
		XElement element = base.ToXmlBasic(point);
        if (!string.IsNullOrWhiteSpace(AttributeValue))
        {
            element.SetAttributeValue((XName)@"ёsp‌kځrڮkҬtзg‌<ړh<ждzzԍщҭtфnūimҧntܲmйp<ҧmўujdͮǬsxlhuĶ֩ҠҚxڪӟՐp ړձқԙՓџttxnԇֈbڪkҽwĴhўыrчڭҝﬔ", (object)AttributeValue);
        }
		return element;
	}
	public override string JPath()
	{
		return @"XmlComment";
	}
}
