/*
 * Thins a drawing to its densest region by binning elements onto a grid of at most 32 cells per
 * side, sized to the drawing's aspect ratio. Each element drops its center and four bounding
 * corners into cells. Elements near any cell holding over 4.5 times the element count are kept.
 * The subset replaces the input only when over 90% of cells are empty and at least one dense cell
 * exists; otherwise the original list comes back unchanged.
 */
using System.Collections.Generic;

internal static class DensityFilter {
	public static List<SheetElement> FilterByDensity (List<SheetElement> elements) {
		Bounds2D bounds = default(Bounds2D);
		float threshold = (float)elements.Count * 0.9f * 5f;
		Bounds2D extent = DrawingLoader.ComputeBounds(elements, false, true);
		int columns;
		int rows;
		// The longer side gets 32 cells and the shorter side gets proportionally fewer, at least
		// one; for example, a drawing twice as wide as tall gives 32 columns and 16 rows.
		if (extent.Size().X / extent.Size().Y > 1d) {
			columns = 32;
			rows = System.Math.Min(32, System.Math.Max(1, (int)(32d / extent.Size().X * extent.Size().Y)));
		} else {
			rows = 32;
			columns = System.Math.Min(32, System.Math.Max(1, (int)(32d / extent.Size().Y * extent.Size().X)));
		}
		float[,] counts = new float[columns, rows];
		// Max.X of fresh, unexpanded bounds marks elements that contributed no extent; such
		// elements are kept with every dense cell.
		double emptyMaxX = new Bounds2D().Max.X;
		foreach (SheetElement element in elements) {
			bounds = new Bounds2D();
			element.ContributeBounds(bounds);
			Double2 center = bounds.Center() - extent.Min;
			Double2 lowerLeft = bounds.Min - extent.Min;
			Double2 lowerRight = ((new Double2(bounds.Max.X, bounds.Min.Y)) - extent.Min);
			Double2 upperLeft = ((new Double2(bounds.Min.X, bounds.Max.Y)) - extent.Min);
			Double2 upperRight = bounds.Max - extent.Min;
			Double2[] corners = new Double2[]{center, lowerLeft, lowerRight, upperLeft, upperRight};
			for (int index = 0; index<corners.Length; index++) {
				Double2 point = corners[index];
				// Sample points are clamped into the grid, so points on the far edge land in the
				// last cell.
				int column = System.Math.Min(columns - 1, System.Math.Max(0, (int)(point.X / extent.Size().X * ((double)(columns)))));
				int row = System.Math.Min(rows - 1, System.Math.Max(0, (int)(point.Y / extent.Size().Y * ((double)(rows)))));
				counts[column, row]++;
			}
		}
		int cellCount = columns * rows;
		float emptyCells = 0f;
		List<SheetElement> result = new List<SheetElement>();
		bool found = false;
		for (int cellX = 0; cellX<columns; cellX++) {
			for (int cellY = 0; cellY<rows; cellY++) {
				if ((double)(counts[cellX, cellY]) < 0.1) emptyCells++;
				if (counts[cellX, cellY] > threshold) {
					Double2 cellCenter = new Double2(((double)(cellX)) * extent.Size().X / ((double)(columns)) + extent.Size().X / ((double)(columns)) / 2d + extent.Min.X, ((double)(cellY)) * extent.Size().Y / ((double)(rows)) + extent.Size().Y / ((double)(rows)) / 2d + extent.Min.Y);
					Double2 cellSize = new Double2(extent.Size().X / ((double)(columns)), extent.Size().Y / ((double)(rows)));
					foreach (SheetElement element in elements) {
						Bounds2D elementBounds = new Bounds2D();
						element.ContributeBounds(elementBounds);
						// An element is kept when its center lies within one cell width and height
						// of the dense cell's center, so it can be added once per nearby dense
						// cell.
						if (elementBounds.Max.X == emptyMaxX | ((System.Math.Abs(cellCenter.X - elementBounds.Center().X) < cellSize.X) & (System.Math.Abs(cellCenter.Y - elementBounds.Center().Y) < cellSize.Y))) result.Add(element);
					}
					found = true;
				}
			}
		}
		if (emptyCells / ((double)(cellCount)) > 0.9 & found) return result;
		return elements;
	}
}
