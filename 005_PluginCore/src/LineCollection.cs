/*
 * A list of 2D points that joins into one string: each point is formatted at the given precision
 * and followed by the same separator, including after the last point. An empty list gives an empty
 * string.
 */
using System.Collections.Generic;

[Nullable(0)]
[NullableContext(1)]
internal sealed class LineCollection : List<Point2D> {
	public string JoinValues(int precision) {
		string text = string.Empty;
		foreach (Point2D point in this) {
			text = text + point.ToFormattedString(precision) + StringTable.Get(-417500752);
		}
		return text;
	}
}
