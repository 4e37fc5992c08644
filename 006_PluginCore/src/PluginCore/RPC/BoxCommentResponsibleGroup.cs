/*
 * Holds one responsible group, with its type, ID, name, category, warning flag and a list of
 * BoxReviewFlowResponsible entries. Each property only reads or writes its private field, with no
 * checks, and ComVisible(false) hides the class from COM.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Xml.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxCommentResponsibleGroup
    {
        /// <summary>
        /// The enum field starts at its zero value until it is set.
        /// </summary>
        private BoxCommentResponsibleEnum _type;
        private int _iD;
        private string _name;
        public BoxCommentResponsibleEnum Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public int ID
        {
            get { return _iD; }
            set { _iD = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _category;
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Starts null because it has no initializer, so readers must handle a missing list as well
        /// as an empty one. The getter hands out the stored list itself.
        /// </summary>
        private List<BoxReviewFlowResponsible> _responsibles;
        public List<BoxReviewFlowResponsible> Responsibles
        {
            get { return _responsibles; }
            set { _responsibles = value; }
        }

        private bool _showWarning;
        public bool ShowWarning
        {
            get { return _showWarning; }
            set { _showWarning = value; }
        }
    }
}
