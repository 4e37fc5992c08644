/*
 * Holds one group of responsibles for a box comment: its type, numeric ID, name, category, the
 * BoxReviewFlowResponsible entries it contains and a ShowWarning flag. Each property reads or
 * writes its backing field with no checks, so a new instance has ID 0, ShowWarning false and null
 * Name, Category and Responsibles.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{  
    [ComVisible(false)]
    public class BoxCommentResponsibleGroup
    {
        private BoxCommentResponsibleEnum _Type;
        public BoxCommentResponsibleEnum Type
        {
            get { return _Type;}
            set { _Type = value; }
        }

        private Int32 _ID;
        public Int32 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private String _Name;
        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private String _Category;
        public String Category
        {
            get { return _Category; }
            set { _Category = value; }
        }

        /// <summary>
        /// The class never creates this list, so callers must assign one before adding entries to
        /// it.
        /// </summary>
        private List<BoxReviewFlowResponsible> _Responsibles;
        public List<BoxReviewFlowResponsible> Responsibles
        {
            get { return _Responsibles; }
            set { _Responsibles = value; }
        }

        private bool _ShowWarning;
        public bool ShowWarning
        {
            get { return _ShowWarning; }
            set { _ShowWarning = value; }
        }
    }
}
