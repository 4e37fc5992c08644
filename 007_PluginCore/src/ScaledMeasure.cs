/// <summary>
/// Exposes the inherited fyd result unchanged through Compute.
/// </summary>
internal sealed class ScaledMeasure : wi
{
    public double Compute() => this.fyd();
}
