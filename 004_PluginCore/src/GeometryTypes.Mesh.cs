using System.Collections.Generic;

internal sealed class MeshData
{
    public byte[] Data;
    public MeshVertex[] Vertices;
    public int[] Indices;
    public MeshMaterial[] Materials;
    public BoundingBox3D Bounds;
    public MeshTransform Transform;
}
