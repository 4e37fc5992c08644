/*
 * Takes a snapshot of an export settings object: it copies the symbol, label, indices, visibility
 * and weight, and turns each point into a ScaledPoint relative to the settings' frame.
 */
using System;

internal sealed class ConnectionInfo
{
   internal char Symbol;
   internal double AspectRatio;
   public string Label;
   public ScaledPoint[] Items;
   public int[] Indices;
   public double MaxExtent;
   public double Weight;
   public bool IsVisible;

   public ConnectionInfo(ExportSettings2 settings)
   {
      Symbol = settings.Symbol;
      Label = settings.Label;
      AspectRatio = settings.Frame.GetSize().X / settings.Frame.GetSize().Y;
      MaxExtent = Math.Max(settings.Frame.GetSize().X, settings.Frame.GetSize().Y);
      Items = new ScaledPoint[settings.Points.Length];
      for (int i = 0; i < Items.Length; i++)
      {
         // There is one ScaledPoint per source point, in the same order, so positions match the
         // settings' point array.
         Items[i] = new ScaledPoint(settings.Points[i], settings.Frame);
      }
      // The array reference is assigned, not copied, so later changes to settings.Indices show up
      // here too.
      Indices = settings.Indices;
      IsVisible = settings.IsVisible;
      Weight = settings.Weight;
   }
}
