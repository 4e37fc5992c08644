/*
 * Holds one drawing's descriptive data as plain get/set properties with no logic or checks. It
 * covers string identifiers, name and number, a mapped flag, an optional original elevation, an
 * origin with U and V vectors, discipline strings, a type value and an optional scale.
 */
using System;

using System.Web;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) hides the class from COM clients even if the assembly itself is marked
    /// COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingInfo
    {
        private string mExternalID;
        private string mLevelExternalID;
        private string mName;
        private string mDrawingNumber;
        private bool mMapped;
        /// <summary>
        /// Nullable, so an unknown elevation stays null and is distinct from an elevation of 0.
        /// </summary>
        private double? mOriginalElevation;
        private DrawingInfoVec3 mOrigin;
        private DrawingInfoVec3 mUVec;
        private DrawingInfoVec3 mVVec;
        private string mDiscipline;
        private string mSubDiscipline;
        /// <summary>
        /// An unset type holds the enum's zero value.
        /// </summary>
        private DrawingTypeEnum mType;
        private double? mScale;

        public string ExternalID { get { return mExternalID; } set { mExternalID = value; } }
        public string LevelExternalID { get { return mLevelExternalID; } set { mLevelExternalID = value; } }
        public string Name { get { return mName; } set { mName = value; } }
        public string DrawingNumber { get { return mDrawingNumber; } set { mDrawingNumber = value; } }
        public bool Mapped { get { return mMapped; } set { mMapped = value; } }
        public double? OriginalElevation { get { return mOriginalElevation; } set { mOriginalElevation = value; } }
        public DrawingInfoVec3 Origin { get { return mOrigin; } set { mOrigin = value; } }
        public DrawingInfoVec3 UVec { get { return mUVec; } set { mUVec = value; } }
        public DrawingInfoVec3 VVec { get { return mVVec; } set { mVVec = value; } }
        public string Discipline { get { return mDiscipline; } set { mDiscipline = value; } }
        public string SubDiscipline { get { return mSubDiscipline; } set { mSubDiscipline = value; } }
        public DrawingTypeEnum Type { get { return mType; } set { mType = value; } }
        /// <summary>
        /// Scale is marked not required and stays null when no value was supplied.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? Scale { get { return mScale; } set { mScale = value; } }
    }

    /// <summary>
    /// A reference type, so Origin, UVec and VVec are null until assigned, and one instance given
    /// to two properties is shared by them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DrawingInfoVec3
    {
        private double mX;
        private double mY;
        private double mZ;

        public double X { get { return mX; } set { mX = value; } }
        public double Y { get { return mY; } set { mY = value; } }
        public double Z { get { return mZ; } set { mZ = value; } }
    }
}
