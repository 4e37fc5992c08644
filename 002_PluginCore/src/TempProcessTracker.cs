/*
 * Static helpers for a Revit plugin. KillTrackedProcesses reads a JSON object from the temp folder
 * whose keys are process ids, kills running processes whose names match, and rewrites the file
 * with only the entries it kept. The geometry helpers build face-center points of an axis-aligned
 * box, make a vector from a list, and test six planes against the first plane's normal. The angle
 * helpers convert between degrees and radians. The nested SizeLimitWatcher stores sizes only when
 * they exceed 1000 and reports them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using System.Text;
using System.Windows;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using di = System.Diagnostics;
using Microsoft.VisualBasic;

internal sealed class TempProcessTracker
{ // 通用工具辅助函数类

    public static void KillTrackedProcesses()
    {
        string fileName = StringResolver.Decode(344114398);
        // GetTempPath returns a path ending in a separator, so plain concatenation names a file
        // inside the temp folder.
        string filePath = System.IO.Path.GetTempPath() + fileName;
        if (!System.IO.File.Exists(filePath))
        {
            return;          // 如果文件不存在，则直接返回
        }
        byte[] fileBytes = System.IO.File.ReadAllBytes(filePath);        // 读取文件中的所有字节数据
        // Malformed JSON throws here, before the file is rewritten, so the file is left as it was.
        JObject tracked = JObject.Parse(System.Text.Encoding.UTF8.GetString(fileBytes));     // 将字节数据解码为字符串，并解析为JObject对象
        JObject remaining = new JObject();      // 创建一个新的JObject对象用于保存剩余记录
        foreach (var entry in tracked)
        {          // 遍历JSON对象，处理每一个属性
            // A key that is not a non-negative integer throws, and that exception is not caught by
            // this loop.
            int pid = Convert.ToInt32(uint.Parse(entry.Key));         // 将属性的Key解析为整数PID
            di.Process process = null;
            try
            {
                process = di.Process.GetProcessById(pid);            // 根据PID获取当前系统中正在运行的Process对象
                // Names are lowercased, so matching against the two decoded substrings ignores
                // case.
                if ((process != null && process.ProcessName.ToLower().Contains(StringResolver.Decode(344114431))) || process.ProcessName.ToLower().Contains(StringResolver.Decode(344114409)))
                {
                    process.Kill();        // 如果进程名称匹配，则终止该进程
                }
                else
                {
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344113948), null, false, false);
                    // Only running processes that did not match are kept, so entries for killed
                    // processes, exited processes or ones that threw below drop out of the
                    // rewritten file.
                    remaining[entry.Key] = entry.Value;            // 如果进程名称不匹配，则保留该记录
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
        // The file is always rewritten, even when nothing changed; if no entry is kept it holds an
        // empty object.
        byte[] newBytes = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(remaining));      // 将剩余记录序列化为字节数组
        System.IO.File.WriteAllBytes(filePath, newBytes);                   // 使用新的字节数组覆盖原始文件的内容
    }
    /// <summary>
    /// Returns six points in the order -X, +X, -Y, +Y, -Z, +Z. Equal min and max are allowed and
    /// give six identical points.
    /// </summary>
    public static List<Vector3D> GetBoxFacePoints(Vector3D min, Vector3D max)
    {
        if (min.X > max.X || min.Y > max.Y || min.Z > max.Z)
        {
            throw new ArgumentException(StringResolver.Decode(344113972));     // 如果第一个点的任何坐标大于第二个点，抛出异常
        }
        Vector3D center = (min + max) * 0.5;    // 计算两点中心
        double halfX = Math.Abs(min.X - max.X) / 2;     // 计算矩形长度的一半
        double halfY = Math.Abs(min.Y - max.Y) / 2;     // 计算矩形宽度的一半
        double halfZ = Math.Abs(min.Z - max.Z) / 2;     // 计算矩形高度的一半
        // Each face point moves only along its own axis, for example min (0,2,4) and max (2,6,8) give
        // (0,4,6) and (2,4,6) for X; the other two axes are set to the center.
        Vector3D minXPoint = new Vector3D(center.X - halfX, center.Y, center.Z);
        Vector3D maxXPoint = new Vector3D(center.X + halfX, center.Y, center.Z);
        Vector3D minYPoint = new Vector3D(center.X, center.Y - halfY, center.Z);
        Vector3D maxYPoint = new Vector3D(center.X, center.Y + halfY, center.Z);
        Vector3D minZPoint = new Vector3D(center.X, center.Y, center.Z - halfZ);
        Vector3D maxZPoint = new Vector3D(center.X, center.Y, center.Z + halfZ);
        return new System.Collections.Generic.List<Vector3D>(new Vector3D[] { minXPoint, maxXPoint, minYPoint, maxYPoint, minZPoint, maxZPoint });
    }
    /// <summary>
    /// A null list gives the zero vector; a list with fewer than three items throws on indexing.
    /// </summary>
    public static Vector3D CreateVector(List<double> values)
    {
        double x = values?[0] ?? 0;
        double y = values?[1] ?? 0;
        double z = values != null ? values[2] : 0;
        Vector3D vector = new Vector3D(x, y, z);
        return vector;
    }
    /// <summary>
    /// Each normal must be parallel or orthogonal to the first plane's normal within 0.001. The
    /// first plane always passes against itself.
    /// </summary>
    public static bool AllEqualWithinTolerance(List<Plane3D> planes)
    {
        if (planes.Count != 6)
        {
            return false;    // 如果不为六个平面，则返回false
        }
        Vector3D current = default(Vector3D);
        Plane3D first = planes[0];
        foreach (Plane3D plane in planes)
        {
            Vector3D normal = plane.GetNormal();
            current = normal;
            if (!(ClippingPlaneSolver.AreParallel(current, first.GetNormal(), 0.001) || ClippingPlaneSolver.AreOrthogonal(current, first.GetNormal(), 0.001)))
            {
                return false;
            }
        }
        return true;    // 否则返回true
    }
    public static double DegreesToRadians(double degrees)
    {
        // This is pi/180, so 180 degrees gives pi.
        double factor = 0.017453292519943295;      // 角度转弧度的系数
        double value = degrees;
        return factor * value;                   // 返回两个变量的乘积
    }
    public static double RadiansToDegrees(double radians)
    {
        // This is 180/pi, so pi radians gives 180.
        double factor = 57.29577951308232;        // 弧度转角度的系数
        double value = radians;
        return factor * value;                   // 返回两个变量的乘积
    }
    /// <summary>
    /// Fields start at 0 and change only through the setters, which reject values of 1000 or less.
    /// </summary>
    public sealed class SizeLimitWatcher
    {
        private int sizeX;
        private int sizeY;
        private int sizeZ;
        public void ReportOversizedValues()
        {
            // Reports only when Z exceeds 1000 or both X and Y do; for example X 1200, Y 800, Z
            // 500 returns here.
            if (sizeZ <= 1000 && (sizeX <= 1000 || sizeY <= 1000))
                return;
            string message = SettingsCatalog.Translate(StringResolver.Decode(344114665));
            if (sizeX > 1000 && sizeY > 1000) message += SettingsCatalog.Translate(StringResolver.Decode(344114188), new object[] { sizeX, sizeY, 1000 });
            if (sizeZ > 1000) message += SettingsCatalog.Translate(StringResolver.Decode(344114326), new object[] { sizeZ, 1000 });
            // The entry is logged first and then shown to the user.
            var entry = ErrorLogger.GetInstance().Log(message, null, false, false);
            ErrorLogger.GetInstance().ShowError(entry);
        }
        public bool TrySetSizeXY(int x, int y)
        {
            // Both values must exceed 1000, so the stored X and Y are either both 0 or both above
            // the limit.
            if (x > 1000 && y > 1000) { sizeX = x; sizeY = y; return true; }
            return false;
        }
        public bool TrySetSizeZ(int z)
        {
            if (z > 1000) { sizeZ = z; return true; }
            return false;
        }
    }
}
