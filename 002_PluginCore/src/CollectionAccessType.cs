/// <summary>
/// The kind of access that a CollectionAccessAttribute records for the member it marks; no
/// member is named by the code yet.
/// </summary>
[System.Flags]
public enum CollectionAccessType
{
}
