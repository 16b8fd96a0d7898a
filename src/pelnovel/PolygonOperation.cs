using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace pelnovel
{
    public static class PolygonOperation
    {
        /// <summary>
        /// True when the polygon runs clockwise in the XY plane (negative signed area).
        /// </summary>
        public static bool GetPolygonOrientation(List<Point> polygon)
        {
            double area = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point p1 = polygon[i];
                Point p2 = polygon[(i + 1) % polygon.Count];
                area += p1.X * p2.Y - p2.X * p1.Y;
            }
            return area < 0;
        }
    }
}
