// Point3D is the model-space point, Vector32: double X, Y, Z with Zero, Parse, Format, Length, Dot
// and IsNonFinite.
global using Point3D = Plugin.Interopability.Vector32;
