/*
 * Carries one drawing's description as plain settable properties with no logic of their own.
 * Origin, UVec and VVec all reuse the DrawingInfoVec3 triple, and ComVisible(false) keeps the
 * class out of COM.
 */
using System;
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

        /// <summary>
        /// Nullable, so null means no value rather than an elevation of zero.
        /// </summary>
        public double? OriginalElevation { get; set; }

        public DrawingInfoVec3 Origin { get; set; }

        public DrawingInfoVec3 UVec { get; set; }

        public DrawingInfoVec3 VVec { get; set; }

        public string Discipline { get; set; }

        public string SubDiscipline { get; set; }

        public DrawingTypeEnum Type { get; set; }

        [DataMember(IsRequired = false)]
        public double? Scale { get; set; }
    }
}
