/*
 * Holds the data for one building view as plain properties, each backed by a private field and
 * stored with no checks, so any value, including null strings, is kept as given. Nothing here
 * computes or validates anything; callers fill and read the properties, and MainUpload ties the
 * view to a ViewFragment.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this class hidden from COM clients even if the assembly exposes
    /// other types to COM.
    /// </summary>
    [ComVisible(false)]
    public class ViewBuildingModel
    {
        /// <summary>
        /// Every field starts at its type's default (0, false or null) until a caller sets the
        /// matching property.
        /// </summary>
        private int _ID;

        private int _BuildingID;

        private string _Name;

        private string _ExternalID;

        private bool _Surroundings;

        private string _FileName;

        /// <summary>
        /// Nullable, so an instance can carry no upload date at all: left unset, it reads null
        /// rather than DateTime.MinValue.
        /// </summary>
        private DateTime? _UploadedDate;

        private ViewFragment _MainUpload;

        public int ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                this._ID = value;
            }
        }

        public int BuildingID
        {
            get
            {
                return this._BuildingID;
            }
            set
            {
                this._BuildingID = value;
            }
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this._ExternalID;
            }
            set
            {
                this._ExternalID = value;
            }
        }

        public bool Surroundings
        {
            get
            {
                return this._Surroundings;
            }
            set
            {
                this._Surroundings = value;
            }
        }

        /// <summary>
        /// IsRequired = false lets a data-contract deserializer accept input that leaves this
        /// member out, keeping the field null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string FileName
        {
            get
            {
                return this._FileName;
            }
            set
            {
                this._FileName = value;
            }
        }

        [DataMember(IsRequired = false)]
        public DateTime? UploadedDate
        {
            get
            {
                return this._UploadedDate;
            }
            set
            {
                this._UploadedDate = value;
            }
        }

        /// <summary>
        /// The fragment is stored and returned exactly as assigned, with no check.
        /// </summary>
        public ViewFragment MainUpload
        {
            get
            {
                return this._MainUpload;
            }
            set
            {
                this._MainUpload = value;
            }
        }
    }
}
