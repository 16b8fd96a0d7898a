using System.Diagnostics;
using Color = System.Drawing.Color;
using Tekla.Structures.Geometry3d;

namespace pelnovel
{
    /// <summary>
    /// Debug drawing.
    /// </summary>
    public static class UI
    {
        public static readonly Color black = Color.Black;

        public static void DrawLine(Point start, Point end)
        {
            DrawLine(start, end, black);
        }

        /// <summary>
        /// Writes the line to the debug trace.
        /// </summary>
        public static void DrawLine(Point start, Point end, Color color)
        {
            Trace.WriteLine("line " + start + " - " + end + " " + color.Name);
        }
    }
}
