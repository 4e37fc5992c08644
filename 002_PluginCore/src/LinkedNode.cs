internal sealed class LinkedNode {
	public Double2 payload;
	public LinkedNode next;
	/// <summary>
	/// A rank of -1 means no rank has been assigned yet.
	/// </summary>
	public int rank = -1;
}
