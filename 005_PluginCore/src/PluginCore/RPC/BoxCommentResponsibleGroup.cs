/*
 * Holds one responsible group for a comment as plain settable properties with no logic of its own:
 * a kind value, a numeric ID, name and category text, the group's members as
 * BoxReviewFlowResponsible entries, and a warning flag. BoxViewComment keeps one instance as its
 * selected group. ComVisible(false) keeps the type hidden from COM.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class BoxCommentResponsibleGroup
    {
        /// <summary>
        /// Defaults to the enum's zero value until a caller sets it.
        /// </summary>
        private BoxCommentResponsibleEnum type;
        private int id;
        private string name;
        private string category;
        /// <summary>
        /// Null until assigned; the setter stores the caller's list reference, so later edits to
        /// that list show through this property.
        /// </summary>
        private List<BoxReviewFlowResponsible> responsibles;
        private bool showWarning;

        public BoxCommentResponsibleEnum Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }
        public List<BoxReviewFlowResponsible> Responsibles
        {
            get
            {
                return responsibles;
            }
            set
            {
                responsibles = value;
            }
        }
        public bool ShowWarning
        {
            get
            {
                return showWarning;
            }
            set
            {
                showWarning = value;
            }
        }
    }
}
