/*
 * Holds the full state of one comment as it is shown or edited: texts, the chosen responsible and
 * responsible group, notified users, two status values, deadline, photos, properties, markups,
 * links, locations, and BCF and source fields. It holds BoxReviewFlowResponsible and
 * BoxCommentResponsibleGroup objects rather than copying their fields. Nothing is initialised, so
 * every list starts as null and every value-type field starts at its default.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace PluginCore.RPC
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class BoxViewComment
	{
		string _title;
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
			}
		}

		string _description;
		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
			}
		}

		/// <summary>
		/// Set independently of SelectedResponsibleGroup; the class does not check that this entry
		/// is one of that group's Responsibles.
		/// </summary>
		BoxReviewFlowResponsible _selectedResponsible;
		public BoxReviewFlowResponsible SelectedResponsible
		{
			get { return _selectedResponsible; }
			set { _selectedResponsible = value; }
		}

		BoxCommentResponsibleGroup _selectedResponsibleGroup;
		public BoxCommentResponsibleGroup SelectedResponsibleGroup
		{
			get { return _selectedResponsibleGroup; }
			set
			{
				_selectedResponsibleGroup = value;
			}
		}

		List<BoxCommentNotifiedUser> _notifiedUsers;
		public List<BoxCommentNotifiedUser> NotifiedUsers
		{
			get { return _notifiedUsers; }
			set { _notifiedUsers = value; }
		}

		/// <summary>
		/// Status and BoxCommentStatus have different types and are stored separately, so setting
		/// one never updates the other.
		/// </summary>
		CommentGroupFlowStatusTypeEnum _status;
		public CommentGroupFlowStatusTypeEnum Status
		{
			get { return _status; }
			set
			{
				_status = value;
			}
		}

		WEB_CommentStatus _boxCommentStatus;
		public WEB_CommentStatus BoxCommentStatus
		{
			get { return _boxCommentStatus; }
			set
			{
				_boxCommentStatus = value;
			}
		}

		/// <summary>
		/// Null means no deadline has been set.
		/// </summary>
		DateTime? _deadline;
		public DateTime? Deadline
		{
			get { return _deadline; }
			set
			{
				_deadline = value;
			}
		}

		List<PostTaskPhoto> _photos;
		public List<PostTaskPhoto> Photos
		{
			get { return _photos; }
			set
			{
				_photos = value;
			}
		}

		List<Property> _properties;
		public List<Property> Properties
		{
			get { return _properties; }
			set
			{
				_properties = value;
			}
		}

		List<DrawingMarkup> _markups;
		public List<DrawingMarkup> Markups
		{
			get { return _markups; }
			set
			{
				_markups = value;
			}
		}

		List<WEB_TaskLinkItem> _linkedComments;
		public List<WEB_TaskLinkItem> LinkedComments
		{
			get { return _linkedComments; }
			set
			{
				_linkedComments = value;
			}
		}

		/// <summary>
		/// AddedCommentLinks and RemovedCommentLinks are plain int lists kept apart from
		/// LinkedComments; nothing here applies them to that list or stops the two lists from
		/// overlapping.
		/// </summary>
		List<int> _addedCommentLinks;
		public List<int> AddedCommentLinks
		{
			get { return _addedCommentLinks; }
			set
			{
				_addedCommentLinks = value;
			}
		}

		List<int> _removedCommentLinks;
		public List<int> RemovedCommentLinks
		{
			get { return _removedCommentLinks; }
			set
			{
				_removedCommentLinks = value;
			}
		}


		List<BoxCommentLocationModel> _locations;
		public List<BoxCommentLocationModel> Locations
		{
			get { return _locations; }
			set
			{
				_locations = value;
			}
		}

		string _locationName;
		public string LocationName
		{
			get { return _locationName; }
			set
			{
				_locationName = value;
			}
		}

		/// <summary>
		/// Unlike PackageID and CommentID this is a non-nullable int, so an unset value reads as 0
		/// and cannot be told apart from an explicit 0.
		/// </summary>
		int _areaFileRevisionID;
		public int AreaFileRevisionID 
		{
			get { return _areaFileRevisionID; }
			set
			{
				_areaFileRevisionID = value;
			}
		}
		
		int? _packageID;
		public int? PackageID
		{
			get { return _packageID; }
			set
			{
				_packageID = value;
			}
		}

		string _BcfGuid;
		public string BcfGuid
		{
			get { return _BcfGuid; }
			set
			{
				_BcfGuid = value;
			}
		}

		string _BCF_FileName;
		public string BCFFilename
		{
			get { return _BCF_FileName; }
			set
			{
				_BCF_FileName = value;
			}
		}

		int? _commentID;
		public int? CommentID
		{
			get { return _commentID; }
			set
			{
				_commentID = value;
			}
		}

		/// <summary>
		/// False unless a caller sets it, since the field has no initialiser.
		/// </summary>
		bool _fromRevit;
		public bool FromRevit
		{
			get { return _fromRevit; }
			set
			{
				_fromRevit = value;
			}
		}

		int? _typeID;
		public int? TypeID
		{
			get { return _typeID; }
			set
			{
				_typeID = value;
			}
		}
	}
}
