/*
 * Converts between geographic coordinates and a model plane where Y is 0. It uses one of two
 * paths, chosen by IsDirect. The direct path projects latitude/longitude to normalised Mercator,
 * scales it to metres around the MeasurementSet origin, rotates the result and then offsets it.
 * The grid path hands the point to GridProjection with the SnapshotContext and the caller's
 * transform delegate. Constructors decide the path, and they build the snapshot only when the grid
 * path is chosen. LoadFromZip is independent of any instance: it parses a zipped set of
 * comma-separated margin tables into a PathBuffer that callers can pass to the constructors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;

internal sealed class MapProjection
{
	/// <summary>
	/// True selects the local Mercator, rotation and offset path; false routes every call through
	/// the snapshot's grid projection.
	/// </summary>
	public bool IsDirect;

	private MeasurementSet measurementSet;

	private SnapshotContext snapshotContext;

	private Func<double[], string, string, double[]> coordinateTransform;

	/// <summary>
	/// MeasurementSet parses the definition and reports through its out parameter whether the
	/// direct path applies. A snapshot is built only for the grid path, so snapshotContext stays
	/// null when IsDirect is true.
	/// </summary>
	public MapProjection(string definition, Func<double[], string, string, double[]> transform, PathBuffer pathBuffer)
	{
		measurementSet = new MeasurementSet(definition, out IsDirect);
		coordinateTransform = transform;
		if (!IsDirect)
		{
			snapshotContext = CreateSnapshot(measurementSet, pathBuffer);
		}
	}

	public MapProjection(MeasurementSet measurements, Func<double[], string, string, double[]> transform, PathBuffer pathBuffer)
	{
		coordinateTransform = transform;
		measurementSet = measurements;
		// Here an empty label is what selects the direct path.
		IsDirect = measurementSet.IsLabelEmpty();
		if (!IsDirect)
		{
			snapshotContext = CreateSnapshot(measurementSet, pathBuffer);
		}
	}

	/// <summary>
	/// Always uses the grid path with the given snapshot. measurementSet is left null, so GetSource
	/// returns null for projections built this way.
	/// </summary>
	public MapProjection(SnapshotContext snapshot, Func<double[], string, string, double[]> transform)
	{
		snapshotContext = snapshot;
		coordinateTransform = transform;
		IsDirect = false;
	}

	private SnapshotContext CreateSnapshot(MeasurementSet measurements, PathBuffer pathBuffer)
	{
		string code = measurements.GetCode();
		string iD = string.Empty;
		string name = string.Empty;
		string label = measurements.GetLabel();
		Double2 origin = default(Double2);
		// ID and name are empty and the origin is zero. The flag before the last argument is true
		// only when a path buffer was supplied.
		SnapshotContext snapshot = new SnapshotContext(code, iD, name, label, origin, pathBuffer, measurements.GetUnit(), pathBuffer != null, null);
		snapshot.CaptureState(measurements);
		return snapshot;
	}

	public MeasurementSet GetSource()
	{
		return measurementSet;
	}

	public SnapshotContext GetProjection()
	{
		return snapshotContext;
	}

	public bool IsValid()
	{
		return measurementSet.HasData();
	}

	public Vector3D ProjectToMap(double x, double y)
	{
		return ProjectToMap(new Double2(x, y));
	}

	public Vector3D ProjectToMap(Double2 point)
	{
		Vector3D result;
		if (IsDirect)
		{
			result = ProjectDirect(point);
		}
		else
		{
			result = ProjectGrid(point);
		}
		return result;
	}

	public Double2 Unproject(Vector3D point)
	{
		Double2 result;
		if (IsDirect)
		{
			result = UnprojectDirect(point);
		}
		else
		{
			result = UnprojectGrid(point);
		}
		return result;
	}

	private Vector3D ProjectDirect(Double2 point)
	{
		Double2 local = ToLocalMercator(point);
		return RotateToModel(local);
	}

	private Double2 UnprojectDirect(Vector3D point)
	{
		Double2 local = RotateFromModel(point);
		return FromLocalMercator(local);
	}

	private Vector3D ProjectGrid(Double2 point)
	{
		Double2 projected = GridProjection.Project(snapshotContext, point, coordinateTransform);
		// Grid output Y becomes negative Z, placing the map in the X-Z plane with Y = 0.
		// UnprojectGrid negates Z back before inverting.
		return new Vector3D(projected.X, 0.0, 0.0 - projected.Y);
	}

	private Double2 UnprojectGrid(Vector3D point)
	{
		return GridProjection.Unproject(snapshotContext, new Double2(point.X, 0.0 - point.Z), coordinateTransform);
	}

	private Double2 ToLocalMercator(Double2 point)
	{
		// The point and the origin from GetLengthWidth go through the same scaled Mercator, so the
		// difference is in metres relative to the origin. The origin itself maps to (0, 0).
		Double2 origin = LatLonToMeters(measurementSet.GetLengthWidth());
		return LatLonToMeters(point) - origin;
	}

	private Double2 FromLocalMercator(Double2 point)
	{
		Double2 meters = point + LatLonToMeters(measurementSet.GetLengthWidth());
		return MetersToLatLon(meters);
	}

	private Vector3D RotateToModel(Double2 point)
	{
		// GetWeight is used directly as radians for a counter-clockwise rotation, and then
		// GetHeightDepth is added. For example, an angle of π/2 turns (1, 0) into (0, 1) before
		// the offset.
		double angle = measurementSet.GetWeight();
		Double2 rotated = new Double2(point.X * Math.Cos(angle) - point.Y * Math.Sin(angle), point.X * Math.Sin(angle) + point.Y * Math.Cos(angle)) * 1.0 + measurementSet.GetHeightDepth();
		return new Vector3D(rotated.X, 0.0, rotated.Y);
	}

	private Double2 RotateFromModel(Vector3D point)
	{
		// Exact inverse of RotateToModel: the offset is removed first, then the point is rotated
		// by the negated angle.
		Double2 shifted = (point.XZ - measurementSet.GetHeightDepth()) * 1.0;
		double angle = 0.0 - measurementSet.GetWeight();
		return new Double2(shifted.X * Math.Cos(angle) - shifted.Y * Math.Sin(angle), shifted.X * Math.Sin(angle) + shifted.Y * Math.Cos(angle));
	}

	private Double2 LatLonToMeters(Double2 point)
	{
		double scale = GetScaleFactor();
		// Normalised Mercator is multiplied by 4.0075e7 times the cosine of the origin latitude.
		// MetersToLatLon divides by the same product.
		return LatLonToMercator(point) * (4.007501668557849E+07 * scale);
	}

	private Double2 MetersToLatLon(Double2 point)
	{
		double scale = GetScaleFactor();
		Double2 mercator = point * (1.0 / (4.007501668557849E+07 * scale));
		return MercatorToLatLon(mercator);
	}

	private double GetScaleFactor()
	{
		// X of GetLengthWidth is read as latitude in degrees; at 60° the factor is 0.5.
		return Math.Cos(measurementSet.GetLengthWidth().X * 3.141592653589793 / 180.0);
	}

	private static Double2 LatLonToMercator(Double2 point)
	{
		// Input X is latitude and Y is longitude, both in degrees. The output is normalised with Y
		// growing southward: (0, 0) maps to (0.5, 0.5), and longitude 180 gives x = 1.
		double x = point.Y / 360.0 + 0.5;
		return new Double2(x, 0.5 - Math.Log(Math.Tan((90.0 + point.X) * 3.141592653589793 / 360.0)) / 3.141592653589793 * 0.5);
	}

	private Double2 MercatorToLatLon(Double2 point)
	{
		// Inverts LatLonToMercator. 0.008726646259971648 is π/360, which undoes the (90 +
		// latitude)·π/360 angle; y = 0.5 gives atan(1)/(π/360) − 90 = 0. The result is again
		// (latitude, longitude).
		double latitude = Math.Atan(Math.Exp(0.0 - (point.Y - 0.5) * 3.141592653589793 / 0.5)) / 0.008726646259971648 - 90.0;
		return new Double2(latitude, (point.X - 0.5) * 360.0);
	}

	public static PathBuffer LoadFromZip(byte[] data)
	{
		PathBuffer pathBuffer = new PathBuffer();
		int columns = 0;
		int rows = 0;
		using (Stream stream = new MemoryStream(data))
		{
			using (ZipArchive zipArchive = new ZipArchive(stream, ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry entry in zipArchive.Entries)
				{
					using (Stream entryStream = entry.Open())
					{
						using (StreamReader streamReader = new StreamReader(entryStream))
						{
							// The entry with the resolved name fills ForwardItems and every other
							// entry fills BackwardItems. If there are several other entries, the
							// last one read replaces the earlier ones.
							if (entry.Name == StringResolver.Decode(344097653))
							{
								pathBuffer.ForwardItems = ReadMargins(streamReader, ref columns, ref rows);
							}
							else
							{
								pathBuffer.BackwardItems = ReadMargins(streamReader, ref columns, ref rows);
							}
						}
					}
				}
			}
		}
		// ReadMargins resets both counts on each call, so these hold the column and row counts of
		// the last entry read.
		pathBuffer.StartIndex = columns;
		pathBuffer.EndIndex = rows;
		return pathBuffer;
	}

	private static List<Margins> ReadMargins(StreamReader reader, ref int columns, ref int rows)
	{
		// Each non-empty line holds groups of four invariant-culture numbers, read as Left, Top,
		// Right and Bottom, and all cells go into one flat list in row order. For
		// "1,2,3,4,5,6,7,8" two Margins are added and columns becomes 2.
		List<Margins> result = new List<Margins>();
		rows = 0;
		columns = 0;
		while (reader.Peek() >= 0)
		{
			string line = reader.ReadLine();
			if (!(line == string.Empty))
			{
				string[] values = line.Split(',');
				int count = values.Length;
				int offset = 0;
				while (count > offset)
				{
					Margins margins = new Margins();
					margins.Left = double.Parse(values[offset], CultureInfo.InvariantCulture);
					margins.Top = double.Parse(values[offset + 1], CultureInfo.InvariantCulture);
					margins.Right = double.Parse(values[offset + 2], CultureInfo.InvariantCulture);
					margins.Bottom = double.Parse(values[offset + 3], CultureInfo.InvariantCulture);
					offset += 4;
					result.Add(margins);
				}
				// Columns comes from the last non-empty line only; rows counts non-empty lines.
				columns = count / 4;
				rows++;
			}
		}
		return result;
	}

	public Double2 SwapAxes(Double2 point)
	{
		if (snapshotContext == null)
		{
			return point;
		}
		// NorthingEasting and YX swap the components. EastingNorthing, XY, any other context, or a
		// missing snapshot return the point unchanged.
		switch (snapshotContext.Context)
		{
		case Context.NorthingEasting:
			return new Double2(point.Y, point.X);
		case Context.EastingNorthing:
			return new Double2(point.X, point.Y);
		case Context.YX:
			return new Double2(point.Y, point.X);
		case Context.XY:
			return new Double2(point.X, point.Y);
		}
		return new Double2(point.X, point.Y);
	}
}
