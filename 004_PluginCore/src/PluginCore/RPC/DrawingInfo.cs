/*
 * Holds one drawing's data as a plain, mutable RPC record: identifiers, name and number,
 * discipline labels, a type, an optional scale and elevation, and a placement made of an origin
 * plus two direction vectors stored as DrawingInfoVec3 objects. Each property only reads or writes
 * its private backing field, with no validation or conversion. A new instance therefore starts
 * with null strings and vectors, false for Mapped, null for the nullable numbers and the zero
 * value of DrawingTypeEnum.
 */
namespace PluginCore.RPC
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// ComVisible(false) keeps this type hidden from COM clients even if the rest of the assembly
    /// is exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public class DrawingInfo
    {
        private string externalIDField;
        private string modelExternalIDField;
        private string nameField;
        private string drawingNumberField;
        private bool mappedField;
        private double? originalElevationField;
        private DrawingInfoVec3 originField;
        private DrawingInfoVec3 uVecField;
        private DrawingInfoVec3 vVecField;
        private string disciplineField;
        private string subDisciplineField;
        private DrawingTypeEnum typeField;
        private double? scaleField;

        public string ExternalID
        {
            get { return this.externalIDField; }
            set { this.externalIDField = value; }
        }

        /// <summary>
        /// This property reads and writes modelExternalIDField, and no other property uses that
        /// field.
        /// </summary>
        public string LevelExternalID
        {
            get { return this.modelExternalIDField; }
            set { this.modelExternalIDField = value; }
        }

        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        public string DrawingNumber
        {
            get { return this.drawingNumberField; }
            set { this.drawingNumberField = value; }
        }

        public bool Mapped
        {
            get { return this.mappedField; }
            set { this.mappedField = value; }
        }

        /// <summary>
        /// Nullable, so null means no elevation was supplied, which is distinct from an elevation
        /// of 0.
        /// </summary>
        public double? OriginalElevation
        {
            get { return this.originalElevationField; }
            set { this.originalElevationField = value; }
        }

        public DrawingInfoVec3 Origin
        {
            get { return this.originField; }
            set { this.originField = value; }
        }

        /// <summary>
        /// Origin, UVec and VVec hold separate object references; assigning one vector instance to
        /// two of them makes both share it, so a change to one also changes the other.
        /// </summary>
        public DrawingInfoVec3 UVec
        {
            get { return this.uVecField; }
            set { this.uVecField = value; }
        }

        public DrawingInfoVec3 VVec
        {
            get { return this.vVecField; }
            set { this.vVecField = value; }
        }

        public string Discipline
        {
            get { return this.disciplineField; }
            set { this.disciplineField = value; }
        }

        public string SubDiscipline
        {
            get { return this.subDisciplineField; }
            set { this.subDisciplineField = value; }
        }

        public DrawingTypeEnum Type
        {
            get { return this.typeField; }
            set { this.typeField = value; }
        }

        /// <summary>
        /// In this class only Scale carries DataMember(IsRequired = false), so a serializer that
        /// honours data-contract attributes can accept it as absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? Scale
        {
            get { return this.scaleField; }
            set { this.scaleField = value; }
        }
    }
}
