/*
 * Holds a Basis3 placement and a nullable Tolerance. Subclasses supply the builder and label.
 * GetPointA, GetPointB and GetPointC return the basis's first, second and third axes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal abstract partial class PlacementBase
{
		private readonly Basis3 _uv;

        public double? Tolerance;

		protected abstract PlacementBuilder CreateBuilder();
		protected abstract string GetLabel();

		protected PlacementBase(Vector3D uProj, Vector3D vHeight, Vector3D zProj, double? zAbs)
		{
			// The basis receives the arguments in the order vHeight, zProj, uProj, not in
			// parameter order, and zAbs becomes Tolerance.
			_uv = new Basis3(vHeight, zProj, uProj);
			Tolerance = zAbs;
		}

		protected PlacementBase(Basis3 uv, double? z)
        {
	        _uv = uv;
	        Tolerance = z;
        }

        public Basis3 GetPlacement() => _uv;

        public Vector3D GetPointA() => GetPlacement().FirstAxis();

		public Vector3D GetPointB() => GetPlacement().SecondAxis();

        public Vector3D GetPointC() => GetPlacement().ThirdAxis();
}
