/*
 * Builds camera matrices. It makes a view matrix from an eye and a target, and a perspective
 * frustum from an aspect ratio and a scale that is the cotangent of the half field of view.
 */
using System;

internal sealed class CameraMath
{
	public static AngleMath LookAt(Vector3D eye, Vector3D target)
	{
		Vector3D offset = eye - target;
		Vector3D direction = offset.Normalize();
		// Y is the default up axis, but when the view direction is within 0.95 of ±Y the cross
		// product would approach zero, so X is used instead.
		return LookAt(eye, target,
			direction.Y > -0.95 && direction.Y < 0.95 ? new Vector3D(0d, 1d, 0d) : new Vector3D(1d, 0d, 0d));
	}

	public static AngleMath LookAt(Vector3D eye, Vector3D target, Vector3D up)
	{
		AngleMath matrix = AngleMath.Identity();
		Vector3D offset = eye - target;
		Vector3D zAxis = offset.Normalize();
		Vector3D side = Vector3D.Cross(up, zAxis);
		Vector3D xAxis = side.Normalize();
		// Z and X are orthogonal unit vectors, so this cross product is already unit length.
		Vector3D yAxis = Vector3D.Cross(zAxis, xAxis);

		matrix.M11 = xAxis.X;
		matrix.M12 = yAxis.X;
		matrix.M13 = zAxis.X;
		matrix.M14 = 0d;
		matrix.M21 = xAxis.Y;
		matrix.M22 = yAxis.Y;
		matrix.M23 = zAxis.Y;
		matrix.M24 = 0d;
		matrix.M31 = xAxis.Z;
		matrix.M32 = yAxis.Z;
		matrix.M33 = zAxis.Z;
		matrix.M34 = 0d;
		// The translation sits in the fourth row, so that the eye maps to the origin.
		matrix.M41 = -xAxis.Dot(eye);
		matrix.M42 = -yAxis.Dot(eye);
		matrix.M43 = -zAxis.Dot(eye);
		matrix.M44 = 1d;
		return matrix;
	}

	public static double ComputeFieldOfView(double scale)
	{
		// A scale of 1 gives 2·atan(1) = π/2, a 90° field of view.
		return 2d * Math.Atan(1d / scale);
	}

	public static double ComputeHalfCotangent(double fieldOfView)
	{
		return 1d / Math.Tan(fieldOfView * 0.5);
	}

	public static AngleMath CreateFrustum(double aspectRatio, double scale, double near, double far)
	{
		AngleMath matrix = AngleMath.Identity();
		// The frustum is symmetric, top = near/scale and left/right = ±top·aspect, so m13 and m23
		// come out zero.
		double top = near * (1d / scale);
		double bottom = -top;
		double left = bottom * aspectRatio;
		double right = top * aspectRatio;

		double m11 = 2d * near / (right - left);
		double m22 = 2d * near / (top - bottom);
		double m13 = (right + left) / (right - left);
		double m23 = (top + bottom) / (top - bottom);
		// These map z = -near to depth 0 and z = -far to depth 1; at -far, (far² - far·near)/(far
		// - near) = far, which is then divided by w = far.
		double m33 = -far / (far - near);
		double m43 = -far * near / (far - near);

		matrix.M11 = m11;
		matrix.M12 = 0d;
		matrix.M13 = m13;
		matrix.M14 = 0d;
		matrix.M21 = 0d;
		matrix.M22 = m22;
		matrix.M23 = m23;
		matrix.M24 = 0d;
		matrix.M31 = 0d;
		matrix.M32 = 0d;
		matrix.M33 = m33;
		// This copies -z into w for the perspective divide.
		matrix.M34 = -1d;
		matrix.M41 = 0d;
		matrix.M42 = 0d;
		matrix.M43 = m43;
		matrix.M44 = 0d;
		return matrix;
	}
}
