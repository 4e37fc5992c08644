/*
 * Holds a group of responsible parties for a comment as a plain mutable data object: each public
 * property reads and writes one private field with no checks, so a value set is returned
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class BoxCommentResponsibleGroup
    {
        private BoxCommentResponsibleEnum _boxCommentResponsibleEnum;
        private int _id;
        private string _name;
        private string _category;
        /// <summary>
        /// Starts as null; a caller must assign a list to Responsibles before adding entries to it.
        /// </summary>
        private List<BoxReviewFlowResponsible> _responsibles;
        private bool _showWarning;
        public BoxCommentResponsibleEnum Type { get { return _boxCommentResponsibleEnum; } set { _boxCommentResponsibleEnum = value; } }

        public int ID { get { return _id; } set { _id = value; } }

        public string Name { get { return _name; } set { _name = value; } }

        public string Category { get { return _category; } set { _category = value; } }

        public List<BoxReviewFlowResponsible> Responsibles { get { return _responsibles; } set { _responsibles = value; } }

        public bool ShowWarning { get { return _showWarning; } set { _showWarning = value; } }
    }
}
