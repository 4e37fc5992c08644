    /// <summary>
    /// A ShapeBase that adds a strictly positive scale factor, reports the Scaled style and returns
    /// a fixed label from StringTable. The transform and optional rotation go to the base.
    /// </summary>
    internal sealed class PositiveScaleStyle : ShapeBase
    {
        public double ScaleFactor;

        public PositiveScaleStyle(Matrix3 transform, System.Nullable<double> rotation, double scaleFactor) : base(transform, rotation)
        {
            // Zero and negative factors such as 0.0 or -2.0 throw here. NaN passes, because any
            // comparison with NaN is false.
            if (scaleFactor <= 0.0)
            {
                throw new System.ArgumentException(StringTable.cxg(-417491473));
            }
            ScaleFactor = scaleFactor;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override ShapeBase.atb CreateStyle()
        {
            return ShapeBase.atb.Scaled;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override string GetLabel()
        {
            return StringTable.cxg(-417491489);
        }
    }
