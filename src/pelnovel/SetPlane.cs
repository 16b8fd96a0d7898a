using System.Collections.Generic;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace pelnovel
{
    /// <summary>
    /// Nested work planes. Begin makes a plane, given in the coordinates of the current one, the
    /// model's current plane and moves the registered points into it; End goes back to the plane
    /// before and moves the points back. Points are moved in place and stay registered until
    /// RemoveAllPoints. End with no open plane does nothing.
    /// </summary>
    public class SetPlane
    {
        private readonly WorkPlaneHandler workPlaneHandler;
        private readonly List<Point> points = new List<Point>();
        // Each open plane with the plane that was current before it.
        private readonly Stack<TransformationPlane[]> planes = new Stack<TransformationPlane[]>();

        public SetPlane(Tekla.Structures.Model.Model model)
        {
            workPlaneHandler = model.GetWorkPlaneHandler();
        }

        public void Begin(Point origin, Vector axisX, Vector axisY)
        {
            TransformationPlane previous = workPlaneHandler.GetCurrentTransformationPlane();
            TransformationPlane plane = new TransformationPlane(origin, axisX, axisY);
            Move(previous, plane);
            workPlaneHandler.SetCurrentTransformationPlane(plane);
            planes.Push(new TransformationPlane[] { previous, plane });
        }

        public void Begin(CoordinateSystem coordinateSystem)
        {
            Begin(coordinateSystem.Origin, coordinateSystem.AxisX, coordinateSystem.AxisY);
        }

        public void End()
        {
            if (planes.Count == 0)
                return;
            TransformationPlane[] pair = planes.Pop();
            Move(pair[1], pair[0]);
            workPlaneHandler.SetCurrentTransformationPlane(pair[0]);
        }

        /// <summary>
        /// Registers points; a point already registered is not added twice.
        /// </summary>
        public void Add(IEnumerable<Point> newPoints)
        {
            foreach (Point p in newPoints)
                if (p != null && !points.Exists(q => ReferenceEquals(q, p)))
                    points.Add(p);
        }

        public void AddPoints(IEnumerable<Point> newPoints)
        {
            Add(newPoints);
        }

        public void RemoveAllPoints()
        {
            points.Clear();
        }

        // Moves the registered points from the coordinates of one plane to those of another.
        private void Move(TransformationPlane from, TransformationPlane to)
        {
            Matrix toGlobal = from.TransformationMatrixToGlobal;
            Matrix toLocal = to.TransformationMatrixToLocal;
            foreach (Point p in points)
            {
                Point moved = toLocal.Transform(toGlobal.Transform(p));
                p.X = moved.X;
                p.Y = moved.Y;
                p.Z = moved.Z;
            }
        }
    }
}
