/*
 * Mutable property bag describing a drawing: its identifiers, name and number, mapping flag,
 * discipline, type, optional elevation and scale, and a placement frame given as an origin point
 * plus two vectors.
 */
using System;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class DrawingInfo
    {
        public string ExternalID { get; set; }

        public string LevelExternalID { get; set; }

        public string Name { get; set; }

        public string DrawingNumber { get; set; }

        public bool Mapped { get; set; }

        public double? OriginalElevation { get; set; }

        public DrawingInfoVec3 Origin { get; set; }

        public DrawingInfoVec3 UVec { get; set; }

        public DrawingInfoVec3 VVec { get; set; }

        public string Discipline { get; set; }

        public string SubDiscipline { get; set; }

        public DrawingTypeEnum Type { get; set; }

        /// <summary>
        /// Being nullable, an unset scale stays null rather than zero.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? Scale { get; set; }
    }
}
