using System;
using System.Collections;
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace pelnovel
{
    public static class Intersect
    {
        /// <summary>
        /// Section of the solid by the plane through three points: a list with one list of points
        /// for each closed outline of the section.
        /// </summary>
        public static ArrayList IntersectAllFaces(Solid solid, Point p1, Point p2, Point p3)
        {
            ArrayList faces = new ArrayList();
            IEnumerator outlines = solid.IntersectAllFaces(p1, p2, p3);
            while (outlines.MoveNext())
                faces.Add(outlines.Current);
            return faces;
        }

        /// <summary>
        /// Where the line through origin along direction crosses the plane through planePoint
        /// with the given normal; null if parallel, or if behind origin when onlyForward.
        /// </summary>
        public static Point RayToPlaneIntersection3D(Point origin, Vector direction, Vector planeNormal, Point planePoint, bool onlyForward)
        {
            double den = direction.X * planeNormal.X + direction.Y * planeNormal.Y + direction.Z * planeNormal.Z;
            if (Math.Abs(den) < 1e-12)
                return null;
            double t = ((planePoint.X - origin.X) * planeNormal.X + (planePoint.Y - origin.Y) * planeNormal.Y + (planePoint.Z - origin.Z) * planeNormal.Z) / den;
            if (onlyForward && t < 0)
                return null;
            return new Point(origin.X + direction.X * t, origin.Y + direction.Y * t, origin.Z + direction.Z * t);
        }

        /// <summary>
        /// Points where the line through p1 and p2 meets the circle in the XY plane, ordered from
        /// p1 toward p2; a touching line gives one point. The list is replaced.
        /// </summary>
        public static void IntersectLineToCircle2D(Point p1, Point p2, Point center, double radius, ref List<Point> points)
        {
            points = new List<Point>();
            double dx = p2.X - p1.X, dy = p2.Y - p1.Y;
            double fx = p1.X - center.X, fy = p1.Y - center.Y;
            double a = dx * dx + dy * dy;
            if (a == 0)
                return;
            double b = 2 * (fx * dx + fy * dy);
            double c = fx * fx + fy * fy - radius * radius;
            double discriminant = b * b - 4 * a * c;
            // A gap within the compare tolerance counts as touching.
            double touch = 4 * a * Math.Pow(0.001, 2) + 4 * a * 2 * radius * 0.001;
            if (discriminant < -touch)
                return;
            List<double> ts = new List<double>();
            if (discriminant <= touch)
                ts.Add(-b / (2 * a));
            else
            {
                double root = Math.Sqrt(discriminant);
                ts.Add((-b - root) / (2 * a));
                ts.Add((-b + root) / (2 * a));
            }
            foreach (double t in ts)
                points.Add(new Point(p1.X + dx * t, p1.Y + dy * t, p1.Z + (p2.Z - p1.Z) * t));
        }
    }
}
