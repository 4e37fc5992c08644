/*
 * Turns lists of contours into flat index arrays by feeding them to a Tessellator and reading its
 * polygon elements back. Each input vertex carries its running position across all contours as its
 * payload, so returned indices point into the contours concatenated in order. Coordinates are
 * shifted by the first point of the first non-empty contour before being narrowed to float. That
 * shift is added back to any vertices the tessellator creates. The 2D overloads lift points to Z =
 * 0 and delegate to the 3D ones.
 */
using System.Collections.Generic;
using System.Linq;
using ElementType = Tessellator.ElementType;

internal sealed class PointIndexer
{
	/// <summary>
	/// Combine callback for the index-only path: a vertex the tessellator creates takes the first
	/// data object it is handed, or null when it receives none.
	/// </summary>
	private static object CombineFirst(Vector3 position, object[] data, float[] weights)
	{
		if (data.Length == 0)
		{
			return null;
		}
		return data[0];
	}

	/// <summary>
	/// Leaves every created vertex with a null payload, which is how the addedPoints overload tells
	/// created vertices apart from input vertices.
	/// </summary>
	private static object CombineNone(Vector3 position, object[] data, float[] weights)
	{
		return null;
	}

	public static int[] ToIndices(List<List<Double2>> contours, ComparisonKind kind)
	{
		return ToIndices(contours.Select(points => points.Select(point => new Vector3D(point.X, point.Y, 0.0)).ToList()).ToList(), kind);
	}

	public static int[] ToIndices(List<List<Vector3D>> contours, ComparisonKind kind)
	{
		// Polygon size 3 asks for triangles.
		return ComputeIndices(contours, 3, kind);
	}

	public static int[] ComputeIndices(List<List<Double2>> contours, int polygonSize, out List<Double2> addedPoints, ComparisonKind kind)
	{
		List<Vector3D> outPoints;
		int[] result = ComputeIndices(contours.Select(points => points.Select(point => new Vector3D(point.X, point.Y, 0.0)).ToList()).ToList(), polygonSize, out outPoints, kind);
		addedPoints = outPoints.Select(vector => new Double2(vector.X, vector.Y)).ToList();
		return result;
	}

	public static int[] ComputeIndices(List<List<Vector3D>> contours, int polygonSize, out List<Vector3D> addedPoints, ComparisonKind kind)
	{
		Vector3D origin;
		Tessellator tessellator = CreateTessellator(contours, out origin);
		tessellator.Tessellate(kind, ElementType.Polygons, polygonSize, new InvokeHandler(CombineNone), default(Vector3));
		int total = 0;
		// Created vertices are numbered after all input points. With contours of 4 and 3 points,
		// the inputs are 0–6 and the first created vertex gets 7.
		contours.ForEach(points => total += points.Count);
		addedPoints = new List<Vector3D>();
		int added = 0;
		int i = 0;
		while (i < tessellator.GetVertices().Length)
		{
			if (tessellator.GetVertices()[i].Payload == null)
			{
				ref TaggedVertex vertex = ref tessellator.GetVertices()[i];
				vertex.Payload = total + added++;
				// The stored tag is origin-relative and float, so the origin is added back to
				// report the position in input coordinates.
				addedPoints.Add(new Vector3D(tessellator.GetVertices()[i].Tag.X, tessellator.GetVertices()[i].Tag.Y, tessellator.GetVertices()[i].Tag.Z) + origin);
			}
			i++;
		}
		return ReadIndices(tessellator);
	}

	public static int[] ComputeIndices(List<List<Vector3D>> contours, int polygonSize, ComparisonKind kind)
	{
		Tessellator tessellator = CreateTessellator(contours);
		tessellator.Tessellate(kind, ElementType.Polygons, polygonSize, new InvokeHandler(CombineFirst), default(Vector3));
		return ReadIndices(tessellator);
	}

	private static Tessellator CreateTessellator(List<List<Vector3D>> contours, out Vector3D origin)
	{
		Tessellator tessellator = new Tessellator();
		int nextPayload = 0;
		bool originSet = false;
		origin = Vector3D.Zero();
		foreach (List<Vector3D> contour in contours)
		{
			TaggedVertex[] vertices = new TaggedVertex[contour.Count];
			// Empty contours are skipped when choosing the origin; if every contour is empty the
			// origin stays zero.
			if (!originSet && vertices.Length != 0)
			{
				originSet = true;
				origin = contour[0];
			}
			for (int i = 0; i < vertices.Length; i++)
			{
				// Subtracting the origin before the float cast keeps magnitudes small, so large
				// coordinates lose less precision.
				vertices[i].Tag.X = (float)(contour[i].X - origin.X);
				vertices[i].Tag.Y = (float)(contour[i].Y - origin.Y);
				vertices[i].Tag.Z = (float)(contour[i].Z - origin.Z);
				ref TaggedVertex vertex = ref vertices[i];
				// Payloads continue across contours and never restart at zero.
				vertex.Payload = nextPayload++;
			}
			tessellator.AddContour(vertices, ContourOrientation.Original);
		}
		return tessellator;
	}

	private static Tessellator CreateTessellator(List<List<Vector3D>> contours)
	{
		Vector3D origin;
		return CreateTessellator(contours, out origin);
	}

	private static int[] ReadIndices(Tessellator tessellator)
	{
		if (tessellator.GetElementCount() == 0)
		{
			return new int[0];
		}
		int[] indices = new int[tessellator.GetElements().Length];
		for (int i = 0; i < tessellator.GetElements().Length; i++)
		{
			int element = tessellator.GetElements()[i];
			// Element entries are tessellator vertex indices, and each is replaced by that
			// vertex's payload. Entries of -1 are kept as -1.
			indices[i] = ((element != -1) ? ((int)tessellator.GetVertices()[element].Payload) : (-1));
		}
		return indices;
	}
}
