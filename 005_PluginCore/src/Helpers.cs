/*
 * Holds unrelated static helpers: clean-up of processes listed in a JSON file in the temp folder,
 * Point3D box and direction checks, angle conversion, and a monitor for sizes above 1000.
 * KillStaleProcesses rewrites that file, keeping only the entries whose process was found but not
 * killed. SizeLimitMonitor stores only values above 1000. ReportOversize therefore sees either the
 * zero defaults or oversized values, and it logs and shows a message built from them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal sealed class Helpers
{
    public static void KillStaleProcesses()
    {
        string registryPath = Path.GetTempPath() + StringTable.Get(-417492128);
        if (!File.Exists(registryPath))
        {
            return;
        }
        byte[] content = File.ReadAllBytes(registryPath);
        JObject stored = JObject.Parse(Encoding.UTF8.GetString(content));
        JObject remaining = new JObject();
        foreach (KeyValuePair<string, JToken> entry in stored)
        {
            // Keys must parse as uint. Non-numeric keys, or values above int.MaxValue in
            // Convert.ToInt32, throw exceptions that are not caught here.
            int processId = Convert.ToInt32(uint.Parse(entry.Key));
            Process process = null;
            try
            {
                // GetProcessById throws ArgumentException for a process that no longer exists.
                // That entry is then dropped from the file.
                process = Process.GetProcessById(processId);
                // Names are lower-cased before the two substring tests, and a match on either test
                // triggers the kill.
                if (process != null && process.ProcessName.ToLower().Contains(StringTable.Get(-417492159)) || process.ProcessName.ToLower().Contains(StringTable.Get(-417492137)))
                {
                    process.Kill();
                }
                else
                {
                    // An unmatched live process is logged and kept, so a later call checks it
                    // again.
                    AppLogger.GetInstance().Log(StringTable.Get(-417491806), null, false, false);
                    remaining[entry.Key] = entry.Value;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }
        byte[] updated = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(remaining));
        // The file is rewritten on every run that finds it, even when no entry changed.
        File.WriteAllBytes(registryPath, updated);
    }

    /// <summary>
    /// Returns the six face-centre coordinates of the box. Each point moves from the centre along
    /// one axis only. For min (0,0,0) and max (2,4,6), left is (0,2,3) and top is (1,2,6).
    /// </summary>
    public static List<Point3D> SplitBoundsIntoSix(Point3D min, Point3D max)
    {
        // Equal min and max are allowed. A zero extent on an axis makes that axis's pair of points
        // the same point.
        if (min.X > max.X || min.Y > max.Y || min.Z > max.Z)
        {
            throw new ArgumentException(StringTable.Get(-417491830));
        }
        Point3D center = (min + max) * 0.5;
        double halfX = Math.Abs(min.X - max.X) / 2;
        double halfY = Math.Abs(min.Y - max.Y) / 2;
        double halfZ = Math.Abs(min.Z - max.Z) / 2;
        Point3D left = new Point3D(center.X - halfX, center.Y, center.Z);
        Point3D right = new Point3D(center.X + halfX, center.Y, center.Z);
        Point3D front = new Point3D(center.X, center.Y - halfY, center.Z);
        Point3D back = new Point3D(center.X, center.Y + halfY, center.Z);
        Point3D bottom = new Point3D(center.X, center.Y, center.Z - halfZ);
        Point3D top = new Point3D(center.X, center.Y, center.Z + halfZ);
        return new List<Point3D>(new Point3D[]
        {
            left, right, front, back, bottom, top
        });
    }

    /// <summary>
    /// A null list gives the origin. A non-null list with fewer than three values throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static Point3D ToVector(List<double> values)
    {
        double x = values?[0] ?? 0;
        double y = values?[1] ?? 0;
        double z = values != null ? values[2] : 0;
        return new Point3D(x, y, z);
    }

    /// <summary>
    /// Returns true only for exactly six segments whose directions all match the first segment's
    /// direction, or its opposite, within 0.001. The first segment passes by comparing with itself.
    /// Segment positions are not checked.
    /// </summary>
    public static bool IsClosedLoop(List<Segment> segments)
    {
        if (segments.Count != 6)
        {
            return false;
        }
        Segment reference = segments[0];
        foreach (Segment segment in segments)
        {
            Point3D direction = segment.GetDirection();
            if (VectorMath.IsAlmostEqual(direction, reference.GetDirection(), 0.001) || VectorMath.IsAlmostOpposite(direction, reference.GetDirection(), 0.001))
            {
                continue;
            }
            return false;
        }
        return true;
    }

    public static double DegreesToRadians(double degrees)
    {
        return Math.PI / 180 * degrees;
    }

    public static double RadiansToDegrees(double radians)
    {
        return 180 / Math.PI * radians;
    }

    public sealed class SizeLimitMonitor
    {
        private int width;
        private int height;
        private int length;

        /// <summary>
        /// Returns early unless length exceeds 1000 or both width and height do. For example, width
        /// 1200, height 800 and length 0 returns with no message. Each part of the message is added
        /// only for the limit it breaks.
        /// </summary>
        public void ReportOversize()
        {
            if (length <= 1000)
            {
                if (width <= 1000 || height <= 1000)
                {
                    return;
                }
            }
            string message = Localizer.Translate(StringTable.Get(-417492393));
            if (width > 1000)
            {
                if (height > 1000)
                {
                    message += Localizer.Translate(StringTable.Get(-417492046), width, height, 1000);
                }
            }
            if (length > 1000)
            {
                message += Localizer.Translate(StringTable.Get(-417492184), length, 1000);
            }
            AppLogger.LogEntry entry = AppLogger.GetInstance().Log(message, null, false, false);
            AppLogger.GetInstance().ShowEntryDialog(entry);
        }

        /// <summary>
        /// Both values must exceed 1000. Otherwise the stored size stays unchanged and false is
        /// returned.
        /// </summary>
        public bool TrySetSize(int newWidth, int newHeight)
        {
            if (newWidth > 1000 && newHeight > 1000)
            {
                width = newWidth;
                height = newHeight;
                return true;
            }
            return false;
        }

        public bool TrySetLength(int newLength)
        {
            if (newLength > 1000)
            {
                length = newLength;
                return true;
            }
            return false;
        }
    }
}
