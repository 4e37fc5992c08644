using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// The texture check that CompressOversizedTextures calls: a region's image is keyed by the hash of
/// its bytes (the key CompressTexture finds the image files by), every region that shows it is
/// recorded under that key, and the image counts as oversized when its resolution over the region
/// (ComputeTextureResolution) is above the limit; the highest resolution found is kept.
/// </summary>
internal sealed partial class PackageLoader
{
    private static void CollectOversizedTexture(MapRegion region, double maxDpi, Dictionary<string, ImageInfo> oversized, Dictionary<string, List<MapRegion>> regionsByImage)
    {
        SKImageInfo info;
        using (SKCodec codec = SKCodec.Create(new SKMemoryStream(region.ImageData)))
        {
            // Data that is not an image has no size to measure.
            if (codec == null)
            {
                return;
            }
            info = codec.Info;
        }
        string key = HashUtility.ComputeMd5Base64(region.ImageData);
        if (!regionsByImage.TryGetValue(key, out List<MapRegion> regions))
        {
            regionsByImage[key] = regions = new List<MapRegion>();
        }
        regions.Add(region);
        double dpi = ComputeTextureResolution(region, info.Width, info.Height);
        if (dpi > maxDpi && (!oversized.TryGetValue(key, out ImageInfo known) || known.Dpi < dpi))
        {
            oversized[key] = new ImageInfo(region.ImageData, dpi, info.Width, info.Height, region);
        }
    }
}
