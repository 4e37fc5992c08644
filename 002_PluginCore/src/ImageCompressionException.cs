using System;

/// <summary>
/// Thrown by PackageLoader when an image of a drawing package cannot be decoded or resized; the
/// loader catches it and keeps the image as it is.
/// </summary>
internal sealed class ImageCompressionException : Exception
{
}
