/*
 * Carries one group of comment responsibles: a type, an ID, a name and category, the list of
 * BoxReviewFlowResponsible entries, and a warning flag. Every property is a plain get/set over its
 * backing field with no checks, and ComVisible(false) keeps the class out of COM.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace PluginCore.RPC
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BoxCommentResponsibleGroup
	{
		BoxCommentResponsibleEnum _type;
		public BoxCommentResponsibleEnum Type
		{
			get { return _type; }
			set
			{
				_type = value;
			}
		}

		int _ID;
		public int ID
		{
			get { return _ID; }
			set
			{
				_ID = value;
			}
		}

		string _Name;
		public string Name
		{
			get { return _Name; }
			set
			{
				_Name = value;
			}
		}

		string _category;
		public string Category
		{
			get { return _category; }
			set
			{
				_category = value;
			}
		}

		List<BoxReviewFlowResponsible> _responsibles;
		public List<BoxReviewFlowResponsible> Responsibles
		{
			get { return _responsibles; }
			set
			{
				_responsibles = value;
			}
		}

		bool _showWarning;
		public bool ShowWarning
		{
			get { return _showWarning; }
			set
			{
				_showWarning = value;
			}
		}
	}
}
