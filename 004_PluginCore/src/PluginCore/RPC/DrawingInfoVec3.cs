/*
 * Carries a three-component point or direction as three independent doubles behind plain get/set
 * properties. A new instance is (0, 0, 0), and DrawingInfo uses this type for its origin and its
 * two direction vectors.
 */
namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class DrawingInfoVec3
    {
        private double xField;
        private double yField;
        private double zField;

        public double X
        {
            get { return this.xField; }
            set { this.xField = value; }
        }

        public double Y
        {
            get { return this.yField; }
            set { this.yField = value; }
        }

        public double Z
        {
            get { return this.zField; }
            set { this.zField = value; }
        }
    }
}
