/*
 * Groups a set of responsible parties under one type, numeric ID, name and category, with a flag
 * for showing a warning. Every property simply reads or writes its own private field, with no
 * validation or copying.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps the class out of COM type export even when the assembly as a whole
    /// is exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public class BoxCommentResponsibleGroup
    {
        private BoxCommentResponsibleEnum _type;
        private int _id;
        private String _name;
        private String _category;
        /// <summary>
        /// This is null on a new instance, so callers must assign a list before adding entries. The
        /// getter hands back the same list, so changes made through it affect this group.
        /// </summary>
        private List<BoxReviewFlowResponsible> _responsibles;
        private bool _showWarning;
        public BoxCommentResponsibleEnum Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public String Category
        {
            get { return _category; }
            set { _category = value; }
        }
        public List<BoxReviewFlowResponsible> Responsibles
        {
            get { return _responsibles; }
            set { _responsibles = value; }
        }
        public bool ShowWarning
        {
            get { return _showWarning; }
            set { _showWarning = value; }
        }
    }
}
