// Point3D is the model-space point, Vector3D: double X, Y, Z with Zero, Parse, Format, Length, Dot
// and IsFinite.
global using Point3D = Plugin.Interopability.Vector3D;
