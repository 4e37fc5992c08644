/// <summary>
/// Holds a group of 2D points with their indices and bounding box, and builds such groups on
/// background tasks. ScheduleBatches reserves a slot in a shared list of result lists and starts a
/// worker. The worker merges its points' bounds into a shared accumulator, then keeps the points as
/// one batch or splits them with SpatialPartitioner. Callers must wait on the collected tasks
/// before reading results, since each slot holds an empty list until its worker finishes.
/// </summary>
internal sealed class PointBatch {
	public Float2[] Vertices;

	public uint[] Indices;

	public Bounds2D Bounds;

	public PointBatch(Float2[] vertices, uint[] indices, Bounds2D bounds) {
		Vertices = vertices;
		Indices = indices;
		Bounds = bounds;
	}

	/// <summary>
	/// This overload copies both lists into new arrays, so later edits to the lists do not reach
	/// the batch.
	/// </summary>
	public PointBatch(System.Collections.Generic.List<Float2> vertices, System.Collections.Generic.List<uint> indices, Bounds2D bounds) {
		Vertices = vertices.ToArray();
		Indices = indices.ToArray();
		Bounds = bounds;
	}

	internal static void ScheduleBatches(System.Collections.Generic.List<System.Collections.Generic.List<PointBatch>> results, System.Collections.Generic.List<Float2> points, System.Collections.Generic.List<uint> indices, int batchSize, Bounds2D accumulator, System.Collections.Generic.List<System.Threading.Tasks.Task> tasks) {
		BatchWorker worker = new BatchWorker();
		worker.Points = points;
		worker.Accumulator = accumulator;
		worker.BatchSize = batchSize;
		worker.Indices = indices;
		worker.Results = results;
		lock (worker.Results) {
			// Reserving the slot under the lock before starting the task keeps results in
			// scheduling order, whatever order the workers finish in.
			worker.ResultIndex = worker.Results.Count;
			worker.Results.Add(new System.Collections.Generic.List<PointBatch>());
		}
		tasks.Add(System.Threading.Tasks.Task.Run(new System.Action(worker.ProcessBatch)));
	}

	private sealed class BatchWorker {
		public System.Collections.Generic.List<Float2> Points;

		public Bounds2D Accumulator;

		public int BatchSize;

		public System.Collections.Generic.List<uint> Indices;

		public System.Collections.Generic.List<System.Collections.Generic.List<PointBatch>> Results;

		public int ResultIndex;

		internal void ProcessBatch() {
			Bounds2D bounds = new Bounds2D();
			foreach (Float2 current in Points) {
				bounds.ExpandToInclude((double)current.X, (double)current.Y);
			}
			lock (Accumulator) {
				Accumulator.ExpandToInclude(bounds);
			}
			System.Collections.Generic.List<PointBatch> list = new System.Collections.Generic.List<PointBatch>();
			// Splitting happens only when the count is strictly greater: with a batch size of
			// 1000, exactly 1000 points stay one batch.
			if (Points.Count > BatchSize) {
				list = new SpatialPartitioner(Points, Indices).BuildClusters(BatchSize);
			} else {
				list.Add(new PointBatch(Points, Indices, bounds));
			}
			lock (Results) {
				Results[ResultIndex] = list;
			}
		}
	}
}
