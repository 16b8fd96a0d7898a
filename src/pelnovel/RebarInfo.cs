/*
 * Breaks one Tekla rebar geometry into a list of segments whose lengths follow the bar as bent.
 * Two angle lists run alongside the segments at the same indices: each segment's bend about the
 * local Y axis and its rotation about the local X axis, in degrees. The constructor runs a fixed
 * pipeline. Circular groups that form one regular hoop or spiral are collapsed to a two-point
 * line. Angles and straight lengths are then measured in coordinate systems chained from segment
 * to segment, and each length gets the difference between its developed length over the bends and
 * its trimmed straight length. Hook legs are merged into their neighbours, the bar diameter is
 * added and lengths are rounded. The collapsed circle then becomes one helix segment and the
 * longest-segment indices are recomputed. Each step reads what the previous one left in the
 * segment list, the angle lists and Geometry, so the steps depend on this order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;

namespace pelnovel
{
    public partial class RebarInfo : List<RebarInfo.Segment>
    {
        /// <summary>
        /// Digits kept when a segment has no bending radius at its index; the constructor later
        /// rounds every length to one decimal anyway.
        /// </summary>
        private const int RoundDigits = 2;

        /// <summary>
        /// Takes the same index from GetRebarGeometries(true) as the hooked geometry and from
        /// GetRebarGeometries(false) as the geometry without hooks. An index past either list
        /// throws. An entry that is not a RebarGeometry becomes null through "as", and the nested
        /// geometry constructor then throws ArgumentNullException.
        /// </summary>
        public RebarInfo(Reinforcement reinforcement, int geometryIndex, SummaryType lengthsType = SummaryType.RealTeklaLength) : this(reinforcement, reinforcement.GetRebarGeometries(true)[geometryIndex] as Tekla.Structures.Model.RebarGeometry, reinforcement.GetRebarGeometries(false)[geometryIndex] as Tekla.Structures.Model.RebarGeometry, lengthsType)
        {
        }

        /// <summary>
        /// All derived data is computed here. After construction only Reverse changes the segments,
        /// angles and geometry.
        /// </summary>
        public RebarInfo(
            Reinforcement reinforcement,
            Tekla.Structures.Model.RebarGeometry geometryWithHooks, 
            Tekla.Structures.Model.RebarGeometry geometryWithoutHooks,
            SummaryType lengthsType = SummaryType.RealTeklaLength)
        {
            this.summaryType = lengthsType;

            this.Parent = reinforcement;

            // CorrectPoints may replace this object for circular groups, so every later step reads
            // this.Geometry rather than a local copy.
            this.Geometry = new RebarGeometry(this.Parent, geometryWithHooks, geometryWithoutHooks);

            // Both values come from the first Geometry, before CorrectPoints can swap it;
            // UpdateCircleRebarSegment later forces MandrelSize to 0 for collapsed circles.
            this.NominalDiameter = this.Geometry.RebarSize;
            this.MandrelSize = this.Geometry.MandrelSize;
            // Both lists must start empty: GetBendingAndRotation appends one entry per segment,
            // and every later step relies on entry k belonging to segment k.
            this.RotationXAngles = new List<double>();
            this.BendingYAngles = new List<double>();
            this.IndexOfLongestSegment2D = 0;
            this.IndexOfLongestSegment3D = 0;

            // Points of the polyline with hooks; CorrectPoints may replace this list through ref
            // with a two-point line.
            List<Point> geometryWithHooksPoints = this.Geometry.Shape.Points.Cast<Point>().ToList();
            // These outputs of CorrectPoints feed only UpdateCircleRebarSegment. They stay null,
            // false and 0 for every rebar that is not collapsed, which makes that last step return
            // at once.
            List<Point> geometryWithoutHooksPoints = null;
            Tekla.Structures.Model.RebarGeometry geometryWithoutHooksWithUpdatedPoints = null;
            LineSegment circleAxis = null;
            bool moveAround = false;
            double newCsNormalAngle = 0;

            // The numeric diameter used for all length corrections here is parsed from the
            // NominalDiameter string, not taken from Geometry.Diameter. If both parse attempts
            // fail it stays 0, and every diameter addition below adds nothing.
            double diameter = 0;
            try
            {
                // NumberStyles.Any with the invariant culture reads sizes such as "12" or "12.5".
                diameter = double.Parse(NominalDiameter, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e1)
            {
                try
                {
                    e1.ToString();
                    // The character class matches every character that is neither a digit nor the
                    // invariant decimal separator, so "12 mm" becomes "12" and parses to 12.
                    var r = new System.Text.RegularExpressions.Regex(@"[^\d" + System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator + @"]");
                    string text = r.Replace(NominalDiameter, "");
                    diameter = double.Parse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception e2)
                {
                    e2.ToString();
                }
            }
            
            // Circular rebar groups are replaced by a line along their axis.
            this.CorrectPoints(geometryWithoutHooks, ref geometryWithHooksPoints, out geometryWithoutHooksPoints, out geometryWithoutHooksWithUpdatedPoints, out circleAxis, out moveAround, out newCsNormalAngle);
            // Bend angles and rotations around x axis are calculated and segments are created.
            this.GetBendingAndRotation(geometryWithHooksPoints);
            // Segment lengths are corrected by the bending radiuses.
            this.UpdateBendingAndRotations(this.Geometry, diameter);
            // Hooks are attached to their neighbouring segments.
            this.UpdateRebarGeometry(geometryWithHooksPoints);

            // Every segment gains one diameter and the two free ends give back half each. For
            // lengths 100, 200, 100 and diameter 10 the result is 105, 210, 105, so n segments
            // grow by (n − 1) diameters in total.
            if (this.summaryType == SummaryType.RealTeklaLength)
            {
                this.ForEach(s => s.Length += diameter);
                this.First().Length -= diameter / 2;
                this.Last().Length -= diameter / 2;
            }

            // Rounds to one decimal place, e.g. 1234.567 becomes 1234.6. The circle segment added
            // in the next call is neither rounded nor diameter-adjusted.
            this.ForEach(s => s.Round(1));

            // Returns immediately unless CorrectPoints collapsed a circle group and produced its
            // outputs.
            this.UpdateCircleRebarSegment(geometryWithoutHooksPoints, geometryWithoutHooksWithUpdatedPoints, circleAxis, moveAround, newCsNormalAngle);

            // Overwrites the provisional indices set during GetBendingAndRotation with values
            // taken from the final segments.
            this.GetIndexOfLongestSegments();
        }
        #region Properties
        /// <summary>
        /// Signed bend angle in degrees per segment. Entry 0 is measured in the start system turned
        /// by the first segment's plan heading; each later entry is measured in the system of the
        /// previous segment.
        /// </summary>
        public List<double> BendingYAngles
        {
            get { return this.bendingYAngles; }
            private set { this.bendingYAngles = value; }
        }
        public RebarGeometry Geometry 
        {
            get { return this.geometry; }
            private set { this.geometry = value; }
        }
        /// <summary>
        /// Index into this list. It is set provisionally in GetBendingAndRotation, finally in
        /// GetIndexOfLongestSegments, and mirrored by Reverse.
        /// </summary>
        public int IndexOfLongestSegment2D
        {
            get { return this.indexOfLongestSegment2D; }
            private set { this.indexOfLongestSegment2D = value; }
        }
        public int IndexOfLongestSegment3D
        {
            get { return this.indexOfLongestSegment3D; }
            private set { this.indexOfLongestSegment3D = value; }
        }
        /// <summary>
        /// Plain list indexing, so it throws when the list is empty.
        /// </summary>
        public RebarInfo.Segment LongestSegment2D
        {
            get { return this[this.IndexOfLongestSegment2D]; }
        }
        public RebarInfo.Segment LongestSegment3D
        {
            get { return this[this.IndexOfLongestSegment3D]; }
        }
        /// <summary>
        /// Twice the bending radius when all radii are equal, else 0; collapsed circle groups
        /// always report 0.
        /// </summary>
        public double MandrelSize 
        {
            get { return this.mandrelSize; }
            private set { this.mandrelSize = value; }
        }
        /// <summary>
        /// Size string of the bar; the constructor also parses it into the diameter used for length
        /// corrections.
        /// </summary>
        public string NominalDiameter 
        {
            get { return this.nominalDiameter; }
            private set { this.nominalDiameter = value; }
        }
        public Reinforcement Parent 
        {
            get { return this.parent; }
            private set { this.parent = value; }
        }
        /// <summary>
        /// Rotation about the local X axis in degrees per segment, aligned with BendingYAngles; for
        /// a collapsed circle, entry 0 holds the tilt of the circle axis.
        /// </summary>
        public List<double> RotationXAngles 
        {
            get { return this.rotationXAngles; }
            private set { this.rotationXAngles = value; }
        }
        #endregion

        /// <summary>
        /// Gets length correction of a bend with given angle and bending radius.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="angle"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        private static double CalculateRadiuses(double value, double angle, double r)
        {
            // angle is the turn between consecutive direction vectors, 0 for a straight run. Up to
            // 90° the correction is value / 2 · cot of half the turn. Diameter 10 at a 90° turn
            // gives 5 / tan(45°) = 5; at 60° it gives 5 / tan(60°) ≈ 2.89.
            if (angle <= Math.PI / 2d)
            {
                return (value / 2d / Math.Tan((Math.PI - angle) / 2d));
            }
            else
            {
                // Past 90° the radius enters. For r = 20, value = 10 and a 120° turn: 30 − 25 /
                // tan(30°) = 30 − 43.30 ≈ −13.30, so the segment gets shorter.
                return r + value - ((r + (value / 2d)) / Math.Tan((Math.PI - angle) / 2d));
            }
        }
        /// <summary>
        /// Returns lengths of segments extended by bending corrections.
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private static IList<double> GetBentLengths(RebarGeometry geometry)
        {
            // Returns one developed length per polyline segment. BendingRadiuses[k] belongs to the
            // bend at point k + 1, so n points need n − 2 radii. Example: A→B = 100 and B→C = 50
            // with a 90° turn and diameter 10 give 105 and 55.
            List<double> mandrelLenghts = new List<double>();
            Vector v, v1 = null;
            for (int i = 1; i < geometry.Shape.Points.Count; i++)
            {
                Vector centralLine = new Vector((Point)geometry.Shape.Points[i] - (Point)geometry.Shape.Points[i - 1]);
                double lenCentral = centralLine.GetLength();

                double subLen = lenCentral;

                // Every segment after the first also gets the correction of the bend at its start,
                // using the radius of the previous corner (index i − 2).
                if (v1 != null)
                {
                    double bend12 = v1.GetAngleBetween(centralLine);
                    subLen += CalculateRadiuses(geometry.Diameter, bend12, (double)geometry.BendingRadiuses[i - 2]);
                }

                // Every segment but the last gets the correction of the bend at its end, using
                // radius index i − 1.
                if (i < geometry.Shape.Points.Count - 1)
                {
                    v = new Vector((Point)geometry.Shape.Points[i + 1] - (Point)geometry.Shape.Points[i]);
                    double bend23 = centralLine.GetAngleBetween(v);
                    subLen += CalculateRadiuses(geometry.Diameter, bend23, (double)geometry.BendingRadiuses[i - 1]);
                }

                mandrelLenghts.Add(subLen);

                // Carries this direction forward so the next segment can measure its start bend.
                v1 = centralLine;
            }

            return mandrelLenghts;
        }
        /// <summary>
        /// Gives rotation angle around x axis and bending angle of given line segment.
        /// </summary>
        /// <param name="lineSegment"></param>
        /// <param name="rotationAngle"></param>
        /// <param name="bendingAngle"></param>
        private static void GetTwoAngles(LineSegment lineSegment, ref double rotationAngle, ref double bendingAngle)
        {
            // Both angles are read from the current coordinate system, so callers set it up before
            // calling. Rotation comes from the segment's projection on the YZ plane. Bending comes
            // from the full vector against +X.
            Point firstPoint = lineSegment.Point1;
            Point lastPoint = lineSegment.Point2;

            // Segment projected to YZ plane
            Vector vectorFromPoints = new Vector(lastPoint - firstPoint);
            Vector originalZVector = new Vector(0, 0, 1);
            double rotationAngleValue = 0;
            // Drops X to project the segment onto the YZ plane.
            vectorFromPoints.X = 0;

            // A segment running purely along X has no YZ projection, so its rotation is 0.
            if (Compare.EQ(vectorFromPoints.Z, 0) && Compare.EQ(vectorFromPoints.Y, 0))
            {
                rotationAngleValue = 0d; 
            }
            else
            {
                rotationAngleValue = (originalZVector.GetAngleBetween(vectorFromPoints)) * Constants.RAD_TO_DEG;

                // Folds downward projections back under 90°: an angle of 135° from +Z becomes 45°.
                if (Compare.LT(vectorFromPoints.Z, 0))
                {
                    rotationAngleValue = 180 - rotationAngleValue;
                }

                // The cross product of +Z with (0, y, z) is (−y, 0, 0), so this test is true only
                // when Y > 0. For example (0, 1, 1) gives −45° and (0, −1, 1) gives +45°.
                Vector cross = originalZVector.Cross(vectorFromPoints);
                if (Compare.LT(cross.Z, 0.0) || Compare.LT(cross.Y, 0.0) || Compare.LT(cross.X, 0.0))
                {
                    rotationAngleValue = (-rotationAngleValue);
                }
            }

            rotationAngle = rotationAngleValue;

            vectorFromPoints = new Vector(lastPoint - firstPoint);
            Vector originalXVector = new Vector(1, 0, 0);

            // Taken with the fold and the X < 0 test below, the result is simply the unsigned
            // angle to +X, apart from tolerance near 90°. For example (−1, 0, −1) gives 135°
            // before the sign step.
            double bendingAngleValue = (vectorFromPoints.GetAngleBetween(originalXVector)) * Constants.RAD_TO_DEG;
            if (Compare.GT(bendingAngleValue, 90))
            {
                bendingAngleValue = 180 - bendingAngleValue;
            }

            if (Compare.LT(vectorFromPoints.X, 0))
            {
                bendingAngleValue = (180 - bendingAngleValue);
            }

            // The sign of the bend follows Z, so (−1, 0, −1) ends at −135°.
            if (Compare.LT(vectorFromPoints.Z, 0))
            {
                bendingAngleValue = (-bendingAngleValue);
            }

            // A negative bend flips the rotation, so each pair describes the same direction with a
            // signed bend.
            if (Compare.LT(bendingAngleValue, 0))
            {
                rotationAngle = -rotationAngle;
            }

            bendingAngle = bendingAngleValue;
        }
        /// <summary>
        /// Gets axis of circular shape given by points: start point, direction, perpendicular vector and length.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private static Tuple<Point, Vector, Vector, double> GetCircleAxis(List<Point> points)
        {
            // Sentinels for running bounding boxes of the points and of the scaled normals.
            Point minPoint = new Point(double.MaxValue, double.MaxValue, double.MaxValue);
            Point maxPoint = new Point(double.MinValue, double.MinValue, double.MinValue);
            Point normalMin = new Point(double.MaxValue, double.MaxValue, double.MaxValue);
            Point normalMax = new Point(double.MinValue, double.MinValue, double.MinValue);
            Point oppositeNormalMin = new Point(double.MaxValue, double.MaxValue, double.MaxValue);
            Point oppositeNormalMax = new Point(double.MinValue, double.MinValue, double.MinValue);

            // Walks every triple of consecutive points, so fewer than three points leave the
            // sentinels unchanged.
            for (int index = 0; index < points.Count - 2; index++)
            {
                int nextIndex = index + 1;
                int nextNextIndex = index + 2;

                minPoint = Geo.GetSmallest(points[index], minPoint);
                maxPoint = Geo.GetBiggest(points[index], maxPoint);
                minPoint = Geo.GetSmallest(points[nextIndex], minPoint);
                maxPoint = Geo.GetBiggest(points[nextIndex], maxPoint);
                minPoint = Geo.GetSmallest(points[nextNextIndex], minPoint);
                maxPoint = Geo.GetBiggest(points[nextNextIndex], maxPoint);

                Vector firstVector = new Vector(points[nextIndex] - points[index]);
                firstVector.Normalize();
                Vector secondVector = new Vector(points[nextIndex] - points[nextNextIndex]);
                secondVector.Normalize();
                // The cross product of the incoming direction and the reversed outgoing direction.
                // Along a regular hoop or spiral these normals point roughly the same way along
                // the axis.
                Vector normal = firstVector.Cross(secondVector);
                normal.Normalize();

                // Normals scaled by ±100 go into two boxes, and the centres of those boxes give an
                // averaged axis direction.
                normalMin = Geo.GetSmallest(normal * 100d, normalMin);
                normalMax = Geo.GetBiggest(normal * 100d, normalMax);
                oppositeNormalMin = Geo.GetSmallest(normal * -100d, oppositeNormalMin);
                oppositeNormalMax = Geo.GetBiggest(normal * -100d, oppositeNormalMax);
            }

            Point normalCenter = Geo.GetCenterPoint3D(normalMin, normalMax);
            Point oppositeNormalCenter = Geo.GetCenterPoint3D(oppositeNormalMin, oppositeNormalMax);
            // Direction runs from the centre of the normal box to the centre of the opposite box,
            // i.e. against the averaged normal.
            Vector direction = new Vector(oppositeNormalCenter - normalCenter);
            direction.Normalize();

            // The half-length is the full bounding diagonal, so the provisional axis through the
            // box centre extends past both end planes.
            double size = Geo.GetDistanceBeetveenTwoPoints3D(minPoint, maxPoint);
            Point center = Geo.GetCenterPoint3D(minPoint, maxPoint);
            LineSegment axis = new LineSegment(center + direction * size, center - direction * size);

            // Planes through the first and last point, perpendicular to the direction, cut the
            // axis; an endpoint is replaced only when a point comes back.
            Point axisStart = Intersect.RayToPlaneIntersection3D(center + direction, direction, direction, points.First(), false);
            Point axisEnd = Intersect.RayToPlaneIntersection3D(center + direction, direction, direction, points.Last(), false);
            if (axisStart != null)
            {
                axis.Point1 = axisStart;
            }

            if (axisEnd != null)
            {
                axis.Point2 = axisEnd;
            }

            double length = Geo.GetDistanceBeetveenTwoPoints3D(axis.Point2, axis.Point1);
            // A zero-length axis keeps the averaged direction; otherwise the direction is taken
            // from the trimmed endpoints.
            if (Compare.GT(length, 0))
            {
                direction = new Vector(axis.Point2 - axis.Point1);
                direction.Normalize();
            }

            Vector flatDirection = new Vector(direction);
            flatDirection.Z = 0;
            flatDirection.Normalize();

            Vector perpendicular;
            // flatDirection.Z is 0, so this branch is a horizontal axis, and the perpendicular is
            // then +Z.
            if (Compare.EQ(flatDirection.Z, direction.Z))
            {
                perpendicular = new Vector(0, 0, 1);
            }
            else if (Geo.CompareTwoPoints3D(flatDirection, new Point(0, 0, 0)))
            {
                perpendicular = new Vector(-1, 0, 0);
            }
            else
            {
                // Otherwise the two perpendiculars lie in the vertical plane through the axis, and
                // the one with the larger Z is kept, so the result points upward.
                Vector sideVector = direction.Cross(flatDirection);
                sideVector.Normalize();
                Vector upVector = sideVector.Cross(direction);
                upVector.Normalize();
                Vector downVector = upVector * -1d;

                if (Compare.LT(downVector.Z, upVector.Z))
                {
                    perpendicular = upVector;
                }
                else
                {
                    perpendicular = downVector;
                }
            }

            // Returns start point, unit direction, upward perpendicular and axis length.
            return new Tuple<Point, Vector, Vector, double>(axis.Point1, direction, perpendicular, length);
        }
        /// <summary>
        /// Gets angle of the direction perpendicular to line from point1 to centerPoint.
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="centerPoint"></param>
        /// <param name="toRadians"></param>
        /// <returns></returns>
        private static double GetAngleOnYPlaneBetweenTwoPoints(Point point1, Point centerPoint, bool toRadians = true)
        {
            // Coincident points in plan return 0.
            if (Geo.CompareTwoPoints2D(point1, centerPoint))
            {
                return 0;
            }

            // The angle is taken along the line from point1 to the point the helper gives for a
            // quarter turn toward centerPoint.
            Point perpendicularLineUpperPoint = Geo.GetPointByAngleDistance2D(point1, centerPoint, Math.PI / 2);

            double width = perpendicularLineUpperPoint.X - point1.X;
            double height = perpendicularLineUpperPoint.Y - point1.Y;
            // Math.Atan only covers ±90°, so the steps below rebuild the quadrant into 0–360°.
            double angle = Math.Atan(height / width) / Math.PI * 180;

            // Quadrants: width > 0, height > 0 keeps atan; width < 0 adds 180; width < 0 and
            // height < 0 adds 180; width > 0 and height < 0 adds and removes 180, and the negative
            // result then gets 360.
            if (width < 0 || height < 0)
            {
                angle += 180;
            }
            if (width > 0 && height < 0)
            {
                angle -= 180;
            }
            if (angle < 0)
            {
                angle += 360;
            }
            double normalizedAngle = angle % 360;

            // With width 0, height / 0 is ±Infinity and both directions end at 90°. A target below
            // point1 is moved to 270° here.
            if (Compare.EQ(normalizedAngle, 90) && Compare.LT(perpendicularLineUpperPoint.Y, point1.Y))
            {
                normalizedAngle += 180;
            }

            // Degrees are returned when toRadians is false, as every caller in this file asks.
            return normalizedAngle * (toRadians ? Constants.DEG_TO_RAD : 1);
        }
        /// <summary>
        /// Gets point moved from given point against given direction by given part of vector length.
        /// </summary>
        /// <param name="vectorPoint"></param>
        /// <param name="distanceFromPoint"></param>
        /// <param name="vectorLen"></param>
        /// <param name="directionX"></param>
        /// <param name="directionY"></param>
        /// <returns></returns>
        private static Point GetPointFromVectorPointDistance(Point vectorPoint, double distanceFromPoint, double vectorLen, double directionX, double directionY)
        {
            // Moves back from vectorPoint along the direction, scaled by distanceFromPoint /
            // vectorLen. Point (10, 0), direction (10, 0), length 10 and distance 3 give (7, 0).
            // The result keeps no Z.
            double unitDouble = distanceFromPoint / vectorLen;
            return new Point(vectorPoint.X - directionX * unitDouble, vectorPoint.Y - directionY * unitDouble);
        }
        /// <summary>
        /// Gets points of the arc bent in the corner between two segments.
        /// </summary>
        /// <param name="cornerPoint"></param>
        /// <param name="firstPoint"></param>
        /// <param name="secondPoint"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        private static List<Point> GetBentPointsOnTwoSegment(Point cornerPoint, Point firstPoint, Point secondPoint, double radius)
        {
            // Returns six candidate points on the bend arc at the corner; callers read indices 1
            // and 2 as the arc ends. Any null point throws ArgumentNullException.
            if (cornerPoint == null || firstPoint == null || secondPoint == null)
            {
                throw new ArgumentNullException();
            }

            SetPlane setPlane = new SetPlane(new Model());

            setPlane.Add(new Point[] { cornerPoint, firstPoint, secondPoint });
            // The code below uses only X and Y, so it depends on the three points being expressed
            // in the plane system begun here from the corner polygon.
            setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(new List<Point>() { firstPoint, cornerPoint, secondPoint }));
            Point p1top0 = new Point(cornerPoint - firstPoint);
            Point p2top0 = new Point(cornerPoint - secondPoint);
            // For corner (0, 0), first (−100, 0) and second (0, 100), the directions are 0° and
            // −90°, so this half angle is 45°.
            double angleP1BetweenP2 = (Math.Atan2(p1top0.Y, p1top0.X) - Math.Atan2(p2top0.Y, p2top0.X)) / 2d; // half of angle between two segments
            double aBetween = Math.Abs(Math.Tan(angleP1BetweenP2));
            // Tangent length from corner to arc end: radius 20 at a 90° corner gives 20 / tan(45°)
            // = 20.
            double lNotCorner = radius / aBetween;
            double arcRadius = radius;

            double vec1 = Geo.GetVectorLength2D(p1top0);
            double vec2 = Geo.GetVectorLength2D(p2top0);
            double minv = Math.Min(vec1, vec2);
            // When the tangent length exceeds the shorter leg it is clamped to that leg and the
            // radius shrinks to match. With legs of 15 at a 90° corner, both become 15.
            if (lNotCorner > minv)
            {
                lNotCorner = minv;
                arcRadius = minv * aBetween;
            }

            // tangent points on both segments
            Point p11 = GetPointFromVectorPointDistance(cornerPoint, lNotCorner, vec1, p1top0.X, p1top0.Y);
            Point p22 = GetPointFromVectorPointDistance(cornerPoint, lNotCorner, vec2, p2top0.X, p2top0.Y);

            // now the point on the other side of the corner
            Point p33 = new Point(cornerPoint.X * 2 - p11.X - p22.X, cornerPoint.Y * 2 - p11.Y - p22.Y);
            // p33 is the sum of the two vectors from the tangent points to the corner, i.e. the
            // outward bisector, and vec3 is its length.
            double vec3 = Geo.GetVectorLength2D(p33);
            // vec32 is computed from tangent length and radius; for a true tangent arc the
            // corner-to-centre distance is √(l² + r²).
            double vec32 = Geo.GetVectorLength2D(lNotCorner, arcRadius);

            // use the corner point and go outwards
            Point pCenter = GetPointFromVectorPointDistance(cornerPoint, vec32, vec3, p33.X, p33.Y);
            // Angles in degrees from the arc centre toward each tangent point; the smaller and
            // larger bound the arc.
            double a11 = Math.Min(GetAngleOnYPlaneBetweenTwoPoints(pCenter, p22, false), GetAngleOnYPlaneBetweenTwoPoints(pCenter, p11, false));
            double a12 = Math.Max(GetAngleOnYPlaneBetweenTwoPoints(pCenter, p22, false), GetAngleOnYPlaneBetweenTwoPoints(pCenter, p11, false));
            List<Point> bentPoints = new List<Point>();
            // Three offsets per bound. The −90° in the sine and cosine below turns these angles
            // into positions around pCenter at arcRadius.
            List<double> angles = new List<double>() { a11, a11 - 90, a12 + 90, a12, a11 + 90, a12 - 90 };
            foreach (double a in angles)
            {
                double x = pCenter.X + Math.Cos(a * Math.PI / 180 - (Math.PI / 2)) * arcRadius;
                double y = pCenter.Y + Math.Sin(a * Math.PI / 180 - (Math.PI / 2)) * arcRadius;
                Point p = new Point(x, y);
                bentPoints.Add(p);
            }

            // six options, three for each end, pick the closer pair
            if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints2D(bentPoints[4], cornerPoint), Geo.GetDistanceBeetveenTwoPoints2D(bentPoints[1], cornerPoint)))
            {
                // When candidate 4 lies nearer the corner than candidate 1, the pair 4 and 5
                // replaces 1 and 2, which are the only entries callers use.
                bentPoints[1] = new Point(bentPoints[4]);
                bentPoints[2] = new Point(bentPoints[5]);
            }

            // The arc points are added to setPlane before End, like the inputs.
            setPlane.Add(bentPoints);
            setPlane.End();

            return bentPoints;
        }
        /// <summary>
        /// Gets point on arc of the hook bent between given points.
        /// </summary>
        /// <param name="firstHookPoint"></param>
        /// <param name="cornerFix"></param>
        /// <param name="lastBufferPoint"></param>
        /// <param name="rebarGeometryIfHook"></param>
        /// <param name="indexIfHook"></param>
        /// <returns></returns>
        private static Point GetBentPointsHook(Point firstHookPoint, Point cornerFix, Point lastBufferPoint, RebarGeometry rebarGeometryIfHook, int indexIfHook)
        {
            // Finds a point on the hook arc between the leg firstHookPoint→cornerFix and the leg
            // cornerFix→lastBufferPoint. It uses the bending radius at indexIfHook and works in
            // the plane of the three points.
            SetPlane setPlane = new SetPlane(new Model());
            setPlane.Add(new Point[] { firstHookPoint, cornerFix, lastBufferPoint });
            setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(new List<Point>() { firstHookPoint, cornerFix, lastBufferPoint }));
            double bendingRadius = (double)rebarGeometryIfHook.BendingRadiuses[indexIfHook];
            double barDiameter = rebarGeometryIfHook.Diameter;
            List<Point> bentPoints1 = new List<Point>();

            bentPoints1.Add(firstHookPoint);
            bentPoints1.Add(cornerFix);
            bentPoints1.Add(lastBufferPoint);

            // Polygon orientation picks the side for the quarter-turn offsets, so the arc centre
            // lands inside the bend.
            double angleDirectionValue = ((PolygonOperation.GetPolygonOrientation(bentPoints1)) ? -1 : 1);

            double angle = angleDirectionValue * (Math.PI / 2);
            // Offset of the bar axis from the inner face: bending radius plus half the diameter.
            double distance = bendingRadius + (barDiameter / 2d);

            // Each leg is shifted by that offset; the two shifted lines meet at the arc centre.
            Point pointFirstStart = Geo.GetPointByAngleDistance2D(firstHookPoint, cornerFix, angle, distance);
            Point pointFirstEnd = Geo.GetPointByAngleDistance2D(cornerFix, firstHookPoint, (-angle), distance);
            Point pointSecondStart = Geo.GetPointByAngleDistance2D(cornerFix, lastBufferPoint, angle, distance);
            Point pointSecondEnd = Geo.GetPointByAngleDistance2D(lastBufferPoint, cornerFix, (-angle), distance);

            Line line1 = new Line(pointFirstStart, pointFirstEnd);
            Line line2 = new Line(pointSecondStart, pointSecondEnd);
            LineSegment intersection = global::Tekla.Structures.Geometry3d.Intersection.LineToLine(line1, line2);

            // center of the arc
            Point arcCenter = intersection.Point1;

            // intersection with arc
            List<Point> pointsOfIntersection = new List<Point>();
            // Intersecting the first leg with the axis-radius circle gives the start for the
            // search below.
            Intersect.IntersectLineToCircle2D(firstHookPoint, cornerFix, arcCenter, distance, ref pointsOfIntersection);

            Point pointOnRealArc = null;

            if (pointsOfIntersection.Count > 0)
            {
                Point startPoint = pointsOfIntersection[0];
                Point endPoint = cornerFix;
                // Bisection between the start point and the corner. It ends when a point is
                // accepted or the interval shrinks to zero length.
                while (pointOnRealArc == null && Compare.NZ(Geo.GetDistanceBeetveenTwoPoints3D(startPoint, endPoint)))
                {
                    Point centerPoint = Geo.MovePointOnLine(startPoint, endPoint, (Geo.GetDistanceBeetveenTwoPoints3D(startPoint, endPoint) / 2d));

                    // From the midpoint a 1000-long ray is cast at the offset angle and tested
                    // against a circle of radius bendingRadius + barDiameter.
                    Point rayEndPoint = Geo.GetPointByAngleDistance2D(centerPoint, endPoint, angle, 1000);
                    Intersect.IntersectLineToCircle2D(centerPoint, rayEndPoint, arcCenter, bendingRadius + barDiameter, ref pointsOfIntersection);

                    // A single hit accepts the current start point as lying on the arc.
                    if (pointsOfIntersection.Count == 1)
                    {
                        // only one point intersection - last one is a good one
                        pointOnRealArc = startPoint;
                    }
                    else if (pointsOfIntersection.Count > 0)
                    {
                        // Several hits move the start point up to the midpoint. It is accepted
                        // once the first and last hits are within 5 units of each other.
                        startPoint = centerPoint;

                        if (Compare.LE(Geo.GetDistanceBeetveenTwoPoints3D(pointsOfIntersection[0], pointsOfIntersection[pointsOfIntersection.Count - 1]), 5))
                        {
                            pointOnRealArc = startPoint;
                        }
                    }
                    else
                    {
                        // 0 points
                        endPoint = centerPoint;
                    }
                }
            }

            // Without an accepted point the corner itself is returned.
            if (pointOnRealArc == null)
            {
                pointOnRealArc = cornerFix;
            }

            setPlane.Add(new Point[] { pointOnRealArc });

            setPlane.End();
            return pointOnRealArc;
        }
        /// <summary>
        /// Replaces points of circle rebar group by a line along its axis.
        /// </summary>
        /// <param name="rebarGeometryWithoutHooks"></param>
        /// <param name="geometryWithHooksPoints"></param>
        /// <param name="geometryWithoutHooksPoints"></param>
        /// <param name="rebarGeometryWithoutHooksWithUpdatedPoints"></param>
        /// <param name="axis"></param>
        /// <param name="moveAround"></param>
        /// <param name="newCsNormalAngle"></param>
        private void CorrectPoints(
            Tekla.Structures.Model.RebarGeometry rebarGeometryWithoutHooks,
            ref List<Point> geometryWithHooksPoints,
            out List<Point> geometryWithoutHooksPoints,
            out Tekla.Structures.Model.RebarGeometry rebarGeometryWithoutHooksWithUpdatedPoints,
            out LineSegment axis,
            out bool moveAround,
            out double newCsNormalAngle)
        {
            // All outputs default to "not collapsed", which makes UpdateCircleRebarSegment skip
            // later.
            rebarGeometryWithoutHooksWithUpdatedPoints = null;
            geometryWithoutHooksPoints = null;
            axis = null;
            moveAround = false;
            newCsNormalAngle = 0d;

            // Only circle groups that have bending radii are candidates.
            if (!(this.Parent is CircleRebarGroup && this.Geometry.BendingRadiuses.Count > 0))
            {
                return;
            }

            CircleRebarGroup group = (CircleRebarGroup)this.Parent;
            bool startHooks = group.StartHook.Shape != RebarHookData.RebarHookShapeEnum.NO_HOOK;
            bool endHooks = group.EndHook.Shape != RebarHookData.RebarHookShapeEnum.NO_HOOK;
            // Any start or end hook keeps the full polyline.
            bool keepPolyline = startHooks | endHooks;
            if (group.StirrupType == CircleRebarGroup.CircleRebarGroupStirrupTypeEnum.STIRRUP_TYPE_SPIRAL && !keepPolyline)
            {
                // if not all spacings are the same
                List<double> spacings = group.Spacings.Cast<double>().ToList();
                // A spiral whose spacings differ also keeps the polyline; spacings 100, 100, 150
                // give two distinct values.
                keepPolyline = spacings.Distinct().Count() > 1;
            }

            if (keepPolyline)
            {
                return;
            }

            Point origin = new Point(0, 0, 0);

            rebarGeometryWithoutHooksWithUpdatedPoints = rebarGeometryWithoutHooks;
            geometryWithoutHooksPoints = Geo.ConvertPolygon(rebarGeometryWithoutHooksWithUpdatedPoints);

            // Geometry is rebuilt with the unhooked geometry as both arguments. Its first and last
            // points then match, so the nested constructor clears both hook shapes.
            this.Geometry = new RebarGeometry(this.Parent, rebarGeometryWithoutHooksWithUpdatedPoints, rebarGeometryWithoutHooksWithUpdatedPoints);

            Tuple<Point, Vector, Vector, double> results = GetCircleAxis(geometryWithoutHooksPoints);
            Vector normal = results.Item3;
            // The axis runs from the start point over the full length along the direction.
            axis = new LineSegment(results.Item1, results.Item1 + results.Item2 * results.Item4);

            // fix coordinate system origin so that it starts closer to the origin
            if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints3D(origin, axis.Point2), Geo.GetDistanceBeetveenTwoPoints3D(origin, axis.Point1)))
            {
                // Starting from the other end reverses the direction and keeps the perpendicular
                // and length.
                results = new Tuple<Point, Vector, Vector, double>(axis.Point2, results.Item2 * -1, results.Item3, results.Item4);
                axis = new LineSegment(results.Item1, results.Item1 + results.Item2 * results.Item4);
            }

            // angle of axis from horizontal plane
            if (Compare.NE(results.Item2.Z, 0))
            {
                Point v = new Point(results.Item2);

                Point flatDirection = new Point(results.Item2);
                flatDirection.Z = 0;

                if (Geo.CompareTwoPoints3D(flatDirection, origin))
                {
                    // A vertical axis has no horizontal part; its tilt is 90°.
                    newCsNormalAngle = 90;
                }
                else
                {
                    // Tilt is the angle at the origin between the direction and its horizontal
                    // projection. Direction (1, 0, 1)/√2 gives 45°.
                    newCsNormalAngle = Geo.GetAngle3D(origin, v, flatDirection) * Constants.RAD_TO_DEG;
                }

                // flatDirection.Z is 0, so any axis rising in Z gets a negative tilt: the 45°
                // example becomes −45°.
                if (Compare.LT(flatDirection.Z, v.Z))
                {
                    newCsNormalAngle = newCsNormalAngle * -1;
                }
            }

            // r lies one radius from the axis start, against the upward perpendicular.
            Point r = results.Item1 - normal * (double)group.RadiusValues[0];
            Vector sidewayaxis = results.Item2.Cross(normal);
            sidewayaxis.Normalize();
            // r2 is one unit sideways from r. GetBendingAndRotation then sees a single unit-length
            // segment across the axis instead of the whole hoop.
            Point r2 = r + sidewayaxis;

            // The point nearer the origin becomes the start, and moveAround records the swap for
            // the sign of the helix rotation.
            if (Compare.LT(Geo.GetDistanceBeetveenTwoPoints3D(origin, r2), Geo.GetDistanceBeetveenTwoPoints3D(origin, r)))
            {
                Point rswap = r;
                r = r2;
                r2 = rswap;

                moveAround = true;
            }
            else
            {
                // Without a swap the tilt sign is flipped instead.
                newCsNormalAngle = newCsNormalAngle * -1;
            }

            geometryWithHooksPoints = new List<Point>() { r, r2 };

            // Only for other summary types is the shape itself cut down to the two points; for
            // RealTeklaLength Geometry.Shape keeps the full unhooked polygon.
            if (this.summaryType != SummaryType.RealTeklaLength)
            {
                this.Geometry.Shape.Points = new System.Collections.ArrayList() { r, r2 };
            }
        }
        /// <summary>
        /// Main code for bent angles and rotations around global x axis
        /// </summary>
        /// <param name="points"></param>
        private void GetBendingAndRotation(List<Point> points)
        {
            // Needs at least two points. The first pass fills the angle lists and the second fills
            // the segments.
            SetPlane setPlane = new SetPlane(new Model());
            setPlane.Add(points);

            // rotation around z axis
            Vector v1 = new Vector(points[1] - points[0]);
            // The first segment is projected to plan to get its heading about Z.
            v1.Z = 0;
            double rotationZ = v1.GetAngleBetween(new Vector(1, 0, 0)) * Constants.RAD_TO_DEG;
            // The angle between is unsigned: a segment towards -Y turns the other way.
            if (v1.Y < 0) rotationZ = -rotationZ;

            // The start system at points[0] uses X and Y axes rotated about Z by −rotationZ, so
            // the first angles are read relative to the first segment's heading.
            Matrix rot = MatrixFactory.Rotate(-(rotationZ * Constants.DEG_TO_RAD), new Vector(0, 0, 1000));
            Point vector = rot.Transform(new Point(0, 0, 0) + new Vector(0, 1000, 0));
            Point vector1 = rot.Transform(new Point(0, 0, 0) + new Vector(1000, 0, 0));
            Vector axisY = new Vector(vector - new Point(0, 0, 0));
            Vector axisX = new Vector(vector1 - new Point(0, 0, 0));

            setPlane.Begin(new CoordinateSystem(points[0], axisX, axisY));

            double bendingYAngleValue = 0;
            double rotationXAngleValue = 0;
            // Provisional indices; GetIndexOfLongestSegments replaces them at the end of the
            // constructor.
            this.IndexOfLongestSegment2D = 0;
            this.IndexOfLongestSegment3D = 0;
            RebarInfo.GetTwoAngles(new LineSegment(points[0], points[1]), ref rotationXAngleValue, ref bendingYAngleValue);

            this.RotationXAngles.Add(rotationXAngleValue);
            this.BendingYAngles.Add(bendingYAngleValue);

            // every next segment is measured in coordinate system of the previous one
            for (int index = 1; index < points.Count - 1; index++)
            {
                Point point = points[index];
                Point pointOther = points[index + 1];

                // Each step first rotates about X by the previous segment's rotation.
                rot = MatrixFactory.Rotate(-(this.RotationXAngles[index - 1] * Constants.DEG_TO_RAD), new Vector(1000, 0, 0));

                vector = rot.Transform(new Point(0, 0, 0) + new Vector(0, 1000, 0));
                axisY = new Vector(vector - new Point(0, 0, 0));

                setPlane.Begin(new CoordinateSystem(point, new Vector(1000, 0, 0), axisY));

                // It then tilts about Y by the previous bend, so the new segment is measured
                // against the previous one. The angle lists must already hold entry index − 1.
                rot = MatrixFactory.Rotate((this.BendingYAngles[index - 1] * Constants.DEG_TO_RAD), new Vector(0, 1000, 0));

                vector1 = rot.Transform(new Point(0, 0, 0) + new Vector(1000, 0, 0));
                axisX = new Vector(vector1 - new Point(0, 0, 0));

                setPlane.Begin(new CoordinateSystem(point, axisX, new Vector(0, 1000, 0)));

                RebarInfo.GetTwoAngles(new LineSegment(point, pointOther), ref rotationXAngleValue, ref bendingYAngleValue);
                this.BendingYAngles.Add(bendingYAngleValue);
                this.RotationXAngles.Add(rotationXAngleValue);
            }

            // Closes the planes begun above before the length pass opens its own plane.
            for (int index = 0; index < (points.Count * 2) - 2; index++)
            {
                setPlane.End();
            }

            // With three or more points each straight length is trimmed where a bend turns more
            // than 90°.
            if (points.Count > 2)
            {
                SetPlane setplane = new SetPlane(new Model());
                setplane.Add(points);
                setplane.Begin(Geo.GetCoordinateSystemFromPolygon(points));

                Segment longest3DSegment = new Segment();
                // The sentinel makes the first segment's plan length win the first comparison.
                double distanceXYMaxValue = double.MinValue;

                // Get closest points with bent angles
                for (int index = 1; index < points.Count; index++)
                {
                    Point p1 = new Point(points[index - 1]);
                    Point p2 = new Point(points[index]);

                    // The bend at this segment's end is BendingYAngles[index], the next segment's
                    // angle. It uses radius index − 1 plus half the diameter.
                    if (index + 1 < points.Count && Compare.GT(Math.Abs(this.BendingYAngles[index]), 90))
                    {
                        Point lastFixPoint = new Point(points[index + 1]);
                        double axisRadius = (double)this.Geometry.BendingRadiuses[index - 1] + (this.Geometry.Diameter / 2d);

                        var bentLinePoints = GetBentPointsOnTwoSegment(p2, p1, lastFixPoint, axisRadius);
                        Point cornerFixStartPoint1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[1], p1, p2, true);
                        Point cornerFixEndPoint1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[2], p1, p2, true);

                        // Of the two arc ends projected onto this segment, the projection of the
                        // arc point lying farther from the segment line is used as the new end.
                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(cornerFixStartPoint1, bentLinePoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(cornerFixEndPoint1, bentLinePoints[2])))
                        {
                            p2 = cornerFixStartPoint1;
                        }
                        else
                        {
                            p2 = cornerFixEndPoint1;
                        }
                    }

                    // The bend at the start is BendingYAngles[index − 1], with radius index − 2,
                    // trimmed the same way from the other side.
                    if (index > 1 && Compare.GT(Math.Abs(this.BendingYAngles[index - 1]), 90))
                    {
                        Point lastFixPoint = new Point(points[index - 2]);
                        double axisRadius = (double)this.Geometry.BendingRadiuses[index - 2] + (this.Geometry.Diameter / 2d);

                        var bentLinePoints = GetBentPointsOnTwoSegment(p1, p2, lastFixPoint, axisRadius);
                        Point cornerFixStartPoint1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[1], p2, p1, true);
                        Point cornerFixEndPoint1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[2], p2, p1, true);

                        if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(cornerFixStartPoint1, bentLinePoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(cornerFixEndPoint1, bentLinePoints[2])))
                        {
                            p1 = cornerFixStartPoint1;
                        }
                        else
                        {
                            p1 = cornerFixEndPoint1;
                        }
                    }

                    double lengthValue = Tekla.Structures.Geometry3d.Distance.PointToPoint(p1, p2);

                    // Plan distance of the trimmed segment, measured in the polygon's plane
                    // system.
                    double distanceXY = Geo.GetDistanceBeetveenTwoPoints2D(p1, p2);
                    // Lengths stay unrounded where a bending radius exists at index − 1 and are
                    // rounded to RoundDigits otherwise. The segment stores the untrimmed polyline
                    // points.
                    if (this.Geometry.BendingRadiuses != null && this.Geometry.BendingRadiuses.Count > index - 1)
                    {
                        this.Add(new Segment(lengthValue, points[index - 1], points[index]));
                    }
                    else
                    {
                        this.Add(new Segment(Math.Round(lengthValue, RoundDigits), points[index - 1], points[index]));
                    }

                    // The > operator compares lengths with tolerance, and ties keep the earlier
                    // segment.
                    if (this[this.Count - 1] > longest3DSegment)
                    {
                        longest3DSegment = this[this.Count - 1];
                        this.IndexOfLongestSegment3D = index;
                    }

                    if (Compare.GT(distanceXY, distanceXYMaxValue))
                    {
                        distanceXYMaxValue = distanceXY;
                        this.IndexOfLongestSegment2D = index;
                    }
                }

                setplane.End();
            }
            else
            {
                // if two points
                this.Add(new Segment(Tekla.Structures.Geometry3d.Distance.PointToPoint(points[0], points[1]), points[0], points[1]));
            }
        }
        /// <summary>
        /// Corrects segment lengths by the difference between bent lengths and straight lengths.
        /// </summary>
        /// <param name="rebarGeometryNoHooks"></param>
        /// <param name="diameter"></param>
        private void UpdateBendingAndRotations(RebarGeometry rebarGeometryNoHooks, double diameter)
        {
            // Measures each segment again between bend tangents and adds (developed length −
            // trimmed straight length) to it. This relies on the segment order matching the
            // polyline order of rebarGeometryNoHooks.
            List<double> lengthsNoHooks = (List<double>)RebarInfo.GetBentLengths(rebarGeometryNoHooks);
            List<double> straightLengths = new List<double>();

            List<Point> geometryPoints = rebarGeometryNoHooks.Shape.Points.Cast<Point>().ToList();
            SetPlane setPlane = new SetPlane(new Model());
            setPlane.Add(geometryPoints);
            setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(geometryPoints));
            for (int i = 1; i < geometryPoints.Count; i++)
            {
                Point firstPoint = new Point(geometryPoints[i - 1]);
                Point secondPoint = new Point(geometryPoints[i]);

                Vector segmentDirection = new Vector(secondPoint - firstPoint);
                segmentDirection.Normalize();

                // When the angle list is shorter than the polyline, entry 0 stands in.
                double endBendAngle = ((this.BendingYAngles.Count > i) ? this.BendingYAngles[i] : this.BendingYAngles[0]);
                double startBendAngle = ((this.BendingYAngles.Count > i - 1) ? this.BendingYAngles[i - 1] : this.BendingYAngles[0]);

                // end update
                if (i + 1 < geometryPoints.Count && Compare.GT(Math.Abs(endBendAngle), 90))
                {
                    // A bend over 90° trims the end to the arc as in GetBendingAndRotation.
                    Point nextPoint = new Point(geometryPoints[i + 1]);
                    double axisRadius = (double)rebarGeometryNoHooks.BendingRadiuses[i - 1] + (rebarGeometryNoHooks.Diameter / 2d);
                    List<Point> bendingPoints = GetBentPointsOnTwoSegment(secondPoint, firstPoint, nextPoint, axisRadius);
                    Point closestPoint1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bendingPoints[1], firstPoint, secondPoint, true);
                    Point closestPoint2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bendingPoints[2], firstPoint, secondPoint, true);
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(closestPoint1, bendingPoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(closestPoint2, bendingPoints[2])))
                    {
                        secondPoint = closestPoint1;
                    }
                    else
                    {
                        secondPoint = closestPoint2;
                    }
                }

                // For bends strictly between 0° and 90° the end moves by d/2 · cot of half the
                // corner angle. A 60° turn leaves a 120° corner, half 60°, so diameter 10 adds 5 /
                // tan(60°) ≈ 2.89.
                if (i + 1 < geometryPoints.Count && Compare.LT(Math.Abs(endBendAngle), 90) && Compare.GT(Math.Abs(endBendAngle), 0))
                {
                    Point nextPoint = new Point(geometryPoints[i + 1]);
                    Vector vecDiameter1 = new Vector(nextPoint - secondPoint);
                    vecDiameter1.Normalize();
                    Vector vecDiameter2 = new Vector(firstPoint - secondPoint);
                    vecDiameter2.Normalize();

                    Vector vecDiameterNormal = new Vector(vecDiameter1 + vecDiameter2);
                    vecDiameterNormal.Normalize();

                    double angle = Geo.GetAngle3D(secondPoint, secondPoint + vecDiameter2, secondPoint + vecDiameterNormal);
                    // GetAngle3D is used in radians here, as Math.Tan requires.
                    double cornerDiameterValue = (diameter / 2d / Math.Tan(angle));

                    secondPoint = secondPoint + (segmentDirection * cornerDiameterValue);
                }
                else if (i < geometryPoints.Count - 1)
                {
                    // In every other case, including bends already trimmed above and exact 0° or
                    // 90° bends, the end of every segment but the last moves d/2 further along.
                    secondPoint = secondPoint + (segmentDirection * (diameter / 2d));
                }

                // start update
                if (i > 1 && Compare.GT(Math.Abs(startBendAngle), 90))
                {
                    Point previousPoint = new Point(geometryPoints[i - 2]);
                    double axisRadius = (double)rebarGeometryNoHooks.BendingRadiuses[i - 2] + (rebarGeometryNoHooks.Diameter / 2d);
                    List<Point> bendingPoints = GetBentPointsOnTwoSegment(firstPoint, secondPoint, previousPoint, axisRadius);
                    Point closestPoint1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bendingPoints[1], secondPoint, firstPoint, true);
                    Point closestPoint2 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bendingPoints[2], secondPoint, firstPoint, true);
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(closestPoint1, bendingPoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(closestPoint2, bendingPoints[2])))
                    {
                        firstPoint = closestPoint1;
                    }
                    else
                    {
                        firstPoint = closestPoint2;
                    }
                }

                // The start is moved with the same rule as the end, in the opposite direction.
                if (i > 1 && Compare.LT(Math.Abs(startBendAngle), 90) && Compare.GT(Math.Abs(startBendAngle), 0))
                {
                    Point previousPoint = new Point(geometryPoints[i - 2]);
                    Vector vecDiameter1 = new Vector(previousPoint - firstPoint);
                    vecDiameter1.Normalize();
                    Vector vecDiameter2 = new Vector(secondPoint - firstPoint);
                    vecDiameter2.Normalize();

                    Vector vecDiameterNormal = new Vector(vecDiameter1 + vecDiameter2);
                    vecDiameterNormal.Normalize();

                    double angle = Geo.GetAngle3D(firstPoint, firstPoint + vecDiameter2, firstPoint + vecDiameterNormal);
                    double cornerDiameterValue = (diameter / 2d / Math.Tan(angle));

                    firstPoint = firstPoint - (segmentDirection * cornerDiameterValue);
                }
                else if (i != 1)
                {
                    // Every segment but the first has its start moved back by d/2 in the remaining
                    // cases.
                    firstPoint = firstPoint - (segmentDirection * (diameter / 2d));
                }

                double lengthValue = Tekla.Structures.Geometry3d.Distance.PointToPoint(firstPoint, secondPoint);

                // Same rounding rule as in GetBendingAndRotation, so both lengths in the
                // difference below are treated alike.
                if (rebarGeometryNoHooks.BendingRadiuses != null && rebarGeometryNoHooks.BendingRadiuses.Count > i - 1)
                {
                    straightLengths.Add(lengthValue);
                }
                else
                {
                    straightLengths.Add(Math.Round(lengthValue, RoundDigits));
                }
            }

            setPlane.End();

            for (int i = 0; i < this.Count; i++)
            {
                // The Segment + double operator builds a new Segment with the same points. With
                // developed 105 and straight 102, a segment of 100 becomes 103. The list must not
                // hold more segments than the polyline.
                this[i] += (lengthsNoHooks[i] - straightLengths[i]);
            }
        }
        /// <summary>
        /// Finds indexes of longest segments in 2D and 3D.
        /// </summary>
        private void GetIndexOfLongestSegments()
        {
            // Strict comparisons keep the first segment on ties. Plan lengths come from the X and
            // Y of each segment's main points.
            double maxLenghtSize3d = double.MinValue;
            double maxLength2dSize = double.MinValue;
            int i = 0;
            for (; i < this.Count; i++)
            {
                double curLenth2D = Geo.GetDistanceBeetveenTwoPoints2D(this[i].MainPoint1, this[i].MainPoint2);
                if (Compare.GT(this[i].Length, maxLenghtSize3d))
                {
                    maxLenghtSize3d = this[i].Length;
                    this.IndexOfLongestSegment3D = i;
                }

                if (Compare.GT(curLenth2D, maxLength2dSize))
                {
                    maxLength2dSize = curLenth2D;
                    this.IndexOfLongestSegment2D = i;
                }
            }
        }
        /// <summary>
        /// Attaches hooks to their neighbouring segments.
        /// </summary>
        /// <param name="points"></param>
        private void UpdateRebarGeometry(List<Point> points)
        {
            // UpdatePoints reports which ends carry a hook turned past 90° and drops the matching
            // radius entries. The start and end merges below depend on that.
            Tuple<bool, bool> startEndHooks = this.Geometry.UpdatePoints();

            // The start is merged first. Its RemoveAt(1) does not disturb the end merge, which
            // counts from the end.
            Point startPoint = this.GetCorrectedStartHookShape(points, startEndHooks);
            Point endPoint = this.GetCorrectedEndHookShape(points, startEndHooks);

            // after we changed the points, we need to update length of the middle segment
            if (this.Count - 2 == 1 && startPoint != null && endPoint != null)
            {
                // When exactly three segments remain after both merges, the middle length becomes
                // the distance between the two hook arc points.
                this[1].Length = Geo.GetDistanceBeetveenTwoPoints3D(startPoint, endPoint);
            }
        }
        /// <summary>
        /// Replaces segments of circle rebar group by one segment along the circle.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="rebarGeometry"></param>
        /// <param name="axis"></param>
        /// <param name="moveAround"></param>
        /// <param name="newCsNormalAngle"></param>
        private void UpdateCircleRebarSegment(List<Point> points, Tekla.Structures.Model.RebarGeometry rebarGeometry, LineSegment axis, bool moveAround, double newCsNormalAngle)
        {
            // Only a circle group collapsed by CorrectPoints reaches the code below; the cast
            // relies on that.
            if (points == null || rebarGeometry == null)
            {
                return;
            }

            CircleRebarGroup group = (CircleRebarGroup)this.Parent;
            Point origin = new Point(0, 0, 0);
            this.MandrelSize = 0;
            // The first entry is emptied; below it is either dropped or kept beside the helix
            // segment.
            this[0] = new Segment();
            // Only the first radius value is used, for both circumference and pitch.
            double radius = group.RadiusValues.Cast<double>().ToList()[0];
            Point radiusPoint = new Point(radius, 0, 0);
            double bendingAngle = 0;
            double rotationAngle = 0;
            double circumference = 2 * Math.PI * radius;
            double length = 0;

            if (group.StirrupType == CircleRebarGroup.CircleRebarGroupStirrupTypeEnum.STIRRUP_TYPE_POLYGONAL)
            {
                // Hoop length is the circumference minus both end offsets. Radius 100
                // (circumference 628.32) with offsets 50 and 28.32 gives 550, i.e. a bend of about
                // 315.1°.
                length = circumference - group.StartPointOffsetValue - group.EndPointOffsetValue;
                bendingAngle = 360 * (length / circumference);
                if (Compare.GE(bendingAngle, 360))
                {
                    Point diameterPoint = new Point(radius, rebarGeometry.Diameter, 0);
                    // A closed or overlapping hoop gets a rotation equal to the angle at the
                    // origin between (radius, 0, 0) and (radius, diameter, 0): about 5.71° for
                    // radius 100 and diameter 10.
                    rotationAngle = Geo.GetAngle3D(origin, radiusPoint, diameterPoint) * Constants.RAD_TO_DEG;
                }
            }
            else
            {
                double spacing = (double)group.Spacings[0];
                // Turns are axis length divided by the first spacing. Axis 500 and spacing 50 give
                // 10 turns, length 6283.2 and bend 3600° for radius 100.
                double turns = Geo.GetDistanceBeetveenTwoPoints3D(axis.Point1, axis.Point2) / spacing;
                length = circumference * turns;
                double ratio = spacing / radius;
                // The pitch angle is asin(spacing / radius): spacing 50 and radius 100 give 30°.
                rotationAngle = Math.Asin(ratio) * Constants.RAD_TO_DEG;
                // A ratio above 1 makes asin NaN. The rotation is then 90°, and when spacing
                // exceeds the radius the length is scaled by the ratio, e.g. 1.5 for spacing 150.
                if (double.IsNaN(rotationAngle))
                {
                    rotationAngle = 90;
                    if (Compare.GT(spacing, radius))
                    {
                        length *= ratio;
                    }
                }

                bendingAngle = 360 * (length / circumference);
            }

            if (!moveAround)
            {
                // The sign follows the start-point swap made in CorrectPoints.
                rotationAngle *= -1;
            }

            // Entry 0 takes the axis tilt and the helix adds a second entry, so the angle lists
            // end with two entries.
            this.RotationXAngles[0] = newCsNormalAngle;
            this.RotationXAngles.Add(rotationAngle);
            this.BendingYAngles.Add(bendingAngle);

            if (this.summaryType == SummaryType.RealTeklaLength)
            {
                // The helix length goes into a new segment with the geometry points, and the
                // emptied first segment is removed.
                this.Add(new Segment(length, this.Geometry.ToArray()));
                this.RemoveAt(0);
            }
            else
            {
                // Other summary types keep the empty first segment and add one whose length is the
                // radius.
                this.Add(new Segment(radius, this.Geometry.ToArray()));
            }
        }
        /// <summary>
        /// Adds hook for start if start needed.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="startEndHooks"></param>
        /// <returns></returns>
        private Point GetCorrectedStartHookShape(List<Point> points, Tuple<bool, bool> startEndHooks)
        {
            // Returns null, with nothing changed, unless the start hook is turned past 90° and
            // there are at least two segments.
            Point hookArcPoint = null;
            if (!(startEndHooks.Item1 && this.Count > 1))
            {
                return hookArcPoint;
            }

            SetPlane setPlane = new SetPlane(new Model());

            setPlane.Add(points);
            setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(points));

            // A hook of exactly ±180° skips the geometry and only has its segment merged below.
            if (Compare.NE(Math.Abs(this.Geometry.StartHook.Angle), 180.0))
            {
                // hang on to the original first segment to attach the side of the hook to
                List<Point> hookPoints = new List<Point>() { points[0], points[1], points[2] };

                // Reading points[3] needs at least four points, which UpdatePoint required before
                // reporting this hook.
                Point firstHookPoint = points[0];

                Point lastBufferPoint = points[3];

                // If the leg after the hook turns sharply (under π/2 at points[3]), the buffer
                // point is pulled back to the arc tangent. BendingRadiuses[1] is read after
                // UpdatePoints removed an entry.
                if (points.Count > 4 && Compare.LT(Geo.GetAngle3D(lastBufferPoint, points[4], points[2]), Constants.PI / 2d))
                {
                    LineSegment firstBufferLine = new LineSegment(points[2], lastBufferPoint);
                    double radiusHook = (double)this.Geometry.BendingRadiuses[1];

                    List<Point> bentLinePoints = GetBentPointsOnTwoSegment(lastBufferPoint, points[2], points[4], radiusHook);
                    Point cornerBufferStartFix = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[1], firstBufferLine, true);
                    Point cornerBufferEndFix1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[2], firstBufferLine, true);
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(cornerBufferStartFix, bentLinePoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(cornerBufferEndFix1, bentLinePoints[2])))
                    {
                        lastBufferPoint = cornerBufferStartFix;
                    }
                    else
                    {
                        lastBufferPoint = cornerBufferEndFix1;
                    }
                }

                Line line1 = new Line(firstHookPoint, points[1]);
                Line line2 = new Line(points[2], lastBufferPoint);
                // The two straight hook legs meet at a virtual corner that stands in for the
                // hook's bends.
                LineSegment cornerFix = Intersection.LineToLine(line1, line2);

                GetBentPointsHook(firstHookPoint, cornerFix.Point1, lastBufferPoint, this.Geometry, 0);

                // Hooks turned more than 90° trim both legs to the hook arc of hook radius plus
                // half the diameter.
                if (Compare.GT(Math.Abs(this.Geometry.StartHook.Angle), 90.0))
                {
                    double diameter = this.Geometry.StartHook.Radius + this.Geometry.Diameter / 2d;
                    List<Point> bentLinePoints = GetBentPointsOnTwoSegment(cornerFix.Point1, firstHookPoint, lastBufferPoint, diameter);
                    Point firstPointOnFirstSegment = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[1], cornerFix.Point1, firstHookPoint, true);
                    Point secondPointOnFirstSegment = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[2], cornerFix.Point1, firstHookPoint, true);
                    Point firstPointOnSecondSegment = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[1], cornerFix.Point1, lastBufferPoint, true);
                    Point secondPointOnSecondSegment = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[2], cornerFix.Point1, lastBufferPoint, true);

                    Segment finalSegment1;
                    // As elsewhere, the projection of the arc point lying farther from the leg is
                    // used.
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(firstPointOnFirstSegment, bentLinePoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(secondPointOnFirstSegment, bentLinePoints[2])))
                    {
                        finalSegment1 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(firstHookPoint, firstPointOnFirstSegment), hookPoints.ToArray());
                    }
                    else
                    {
                        finalSegment1 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(firstHookPoint, secondPointOnFirstSegment), hookPoints.ToArray());
                    }

                    Segment finalSegment2;
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(firstPointOnSecondSegment, bentLinePoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(secondPointOnSecondSegment, bentLinePoints[2])))
                    {
                        finalSegment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(lastBufferPoint, firstPointOnSecondSegment), hookPoints.ToArray());
                    }
                    else
                    {
                        finalSegment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(lastBufferPoint, secondPointOnSecondSegment), hookPoints.ToArray());
                    }

                    this[0] = finalSegment1;
                    this[1] = finalSegment2;
                }
                else
                {
                    // Up to 90° the lengths run to the virtual corner.
                    this[0] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(firstHookPoint, cornerFix.Point1), hookPoints.ToArray());
                    this[1] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(lastBufferPoint, cornerFix.Point1), hookPoints.ToArray());
                }

                hookArcPoint = new Point(GetBentPointsHook(lastBufferPoint, cornerFix.Point1, firstHookPoint, this.Geometry, 0));
            }

            if (hookArcPoint != null)
            {
                setPlane.Add(new Point[] { hookArcPoint });
            }

            setPlane.End();

            // Segment 1's bend and rotation are added onto entry 2 before index 1 is removed, so
            // the total turn is kept.
            this.BendingYAngles[2] += this.BendingYAngles[1];
            this.RotationXAngles[2] += this.RotationXAngles[1];
            // add point
            if (!this[0].Contains(this[1].Last()))
            {
                // Segment 0 takes over the end point of the removed segment unless it already
                // holds it.
                this[0].Add(this[1].Last());
            }

            // remove points and values
            this.RemoveAt(1);
            // The angle lists lose the same index as the segments, so they stay aligned.
            this.BendingYAngles.RemoveAt(1);
            this.RotationXAngles.RemoveAt(1);

            return hookArcPoint;
        }
        /// <summary>
        /// Adds hook for end if end needed.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="startEndHooks"></param>
        /// <returns></returns>
        private Point GetCorrectedEndHookShape(List<Point> points, Tuple<bool, bool> startEndHooks)
        {
            // Mirror of the start merge. All indices count from the end, so it still works after
            // the start merge removed an entry.
            Point hookArcPoint = null;
            if (!(startEndHooks.Item2 && this.Count > 1))
            {
                return hookArcPoint;
            }

            SetPlane setPlane = new SetPlane(new Model());

            setPlane.Add(points);
            setPlane.Begin(Geo.GetCoordinateSystemFromPolygon(points));

            if (Compare.NE(Math.Abs(this.Geometry.EndHook.Angle), 180.0))
            {
                // hang on to the original last segment to attach the side of the hook to
                List<Point> hookPoints = new List<Point>() { points[points.Count - 3], points[points.Count - 2], points[points.Count - 1] };

                Point firstHookPoint = points[points.Count - 1];

                // Reading the fourth point from the end needs at least four points.
                Point lastBufferPoint = points[points.Count - 4];

                // The optional sharp-turn trim needs a fifth point from the end and uses the
                // second-to-last radius.
                if (points.Count - 5 >= 0 && Compare.LT(Geo.GetAngle3D(lastBufferPoint, points[points.Count - 5], points[points.Count - 3]), Constants.PI / 2d))
                {
                    LineSegment firstBufferLine = new LineSegment(points[points.Count - 3], lastBufferPoint);
                    double radiusHook = (double)this.Geometry.BendingRadiuses[this.Geometry.BendingRadiuses.Count - 2];

                    List<Point> bentLinePoints = GetBentPointsOnTwoSegment(lastBufferPoint, points[points.Count - 3], points[points.Count - 5], radiusHook);
                    Point cornerBufferStartFix = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[1], firstBufferLine, true);
                    Point cornerBufferEndFix1 = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[2], firstBufferLine, true);
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(cornerBufferStartFix, bentLinePoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(cornerBufferEndFix1, bentLinePoints[2])))
                    {
                        lastBufferPoint = cornerBufferStartFix;
                    }
                    else
                    {
                        lastBufferPoint = cornerBufferEndFix1;
                    }
                }

                Line line1 = new Line(firstHookPoint, points[points.Count - 2]);
                Line line2 = new Line(points[points.Count - 3], lastBufferPoint);
                // Virtual corner of the two end hook legs.
                LineSegment cornerFix = Intersection.LineToLine(line1, line2);

                // The last radius entry is the one used for the end hook.
                GetBentPointsHook(firstHookPoint, cornerFix.Point1, lastBufferPoint, this.Geometry, this.Geometry.BendingRadiuses.Count - 1);

                if (Compare.GT(Math.Abs(this.Geometry.EndHook.Angle), 90.0))
                {
                    double diameter = this.Geometry.EndHook.Radius + this.Geometry.Diameter / 2d;
                    List<Point> bentLinePoints = GetBentPointsOnTwoSegment(cornerFix.Point1, firstHookPoint, lastBufferPoint, diameter);
                    Point firstPointOnFirstSegment = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[1], cornerFix.Point1, firstHookPoint, true);
                    Point secondPointOnFirstSegment = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[2], cornerFix.Point1, firstHookPoint, true);
                    Point firstPointOnSecondSegment = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[1], cornerFix.Point1, lastBufferPoint, true);
                    Point secondPointOnSecondSegment = Geo.GetClosestPointBetweenPointAndLineSegment3D(bentLinePoints[2], cornerFix.Point1, lastBufferPoint, true);

                    Segment finalSegment1;
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(firstPointOnFirstSegment, bentLinePoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(secondPointOnFirstSegment, bentLinePoints[2])))
                    {
                        finalSegment1 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(firstHookPoint, firstPointOnFirstSegment), hookPoints.ToArray());
                    }
                    else
                    {
                        finalSegment1 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(firstHookPoint, secondPointOnFirstSegment), hookPoints.ToArray());
                    }

                    Segment finalSegment2;
                    if (Compare.GT(Geo.GetDistanceBeetveenTwoPoints3D(firstPointOnSecondSegment, bentLinePoints[1]), Geo.GetDistanceBeetveenTwoPoints3D(secondPointOnSecondSegment, bentLinePoints[2])))
                    {
                        finalSegment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(lastBufferPoint, firstPointOnSecondSegment), hookPoints.ToArray());
                    }
                    else
                    {
                        finalSegment2 = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(lastBufferPoint, secondPointOnSecondSegment), hookPoints.ToArray());
                    }

                    // Last segment is the hook leg, second-to-last the buffer leg.
                    this[this.Count - 1] = finalSegment1;
                    this[this.Count - 2] = finalSegment2;
                }
                else
                {
                    this[this.Count - 1] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(firstHookPoint, cornerFix.Point1), hookPoints.ToArray());
                    this[this.Count - 2] = new Segment(Geo.GetDistanceBeetveenTwoPoints3D(lastBufferPoint, cornerFix.Point1), hookPoints.ToArray());
                }

                hookArcPoint = new Point(GetBentPointsHook(lastBufferPoint, cornerFix.Point1, firstHookPoint, this.Geometry, this.Geometry.BendingRadiuses.Count - 1));
            }

            if (hookArcPoint != null)
            {
                setPlane.Add(new Point[] { hookArcPoint });
            }

            setPlane.End();

            // The removed second-to-last entry's angles are added onto the last entry.
            this.BendingYAngles[this.BendingYAngles.Count - 1] += this.BendingYAngles[this.BendingYAngles.Count - 2];
            this.RotationXAngles[this.RotationXAngles.Count - 1] += this.RotationXAngles[this.RotationXAngles.Count - 2];
            // add point
            if (!this[this.Count - 1].Contains(this[this.Count - 2].First()))
            {
                // The first point of the removed segment is put at the front of the last segment
                // unless it is already there.
                this[this.Count - 1].Insert(0, this[this.Count - 2].First());
            }

            // remove points and values
            this.RemoveAt(this.Count - 2);
            this.BendingYAngles.RemoveAt(this.BendingYAngles.Count - 2);
            this.RotationXAngles.RemoveAt(this.RotationXAngles.Count - 2);

            return hookArcPoint;
        }
        /// <summary>
        /// Reverses segments, angles and geometry.
        /// </summary>
        public virtual void Reverse()
        {
            // Hides List.Reverse so segments, angles, geometry and each segment's points are all
            // reversed together.
            base.Reverse();

            // Indices are mirrored: with 4 segments, index 1 becomes 2.
            this.IndexOfLongestSegment2D = this.Count - 1 - this.IndexOfLongestSegment2D;
            this.IndexOfLongestSegment3D = this.Count - 1 - this.IndexOfLongestSegment3D;

            // Angle values keep their signs; only their order changes.
            this.RotationXAngles.Reverse();
            this.BendingYAngles.Reverse();
            this.Geometry.Reverse();

            // Each segment's point order is reversed too, so MainPoint1 and MainPoint2 swap.
            this.ForEach(s => s.Reverse());
        }
        #region Variables
        /// <summary>
        /// Read by the constructor, CorrectPoints and UpdateCircleRebarSegment to pick between real
        /// lengths and the other layouts.
        /// </summary>
        private SummaryType summaryType;
        private List<double> bendingYAngles;
        private RebarGeometry geometry;
        private int indexOfLongestSegment2D;
        private int indexOfLongestSegment3D;
        private double mandrelSize;
        private string nominalDiameter;
        private Reinforcement parent;
        private List<double> rotationXAngles;
        #endregion
        #region subclasses
        public partial class RebarGeometry : List<Point>
        {
            /// <summary>
            /// Holds the points of the hooked polyline together with its diameter, bending radii,
            /// shape and hook data. A hook is cleared when the hooked and unhooked shapes share
            /// that end point. Any null argument throws ArgumentNullException.
            /// </summary>
            public RebarGeometry(
                Reinforcement reinforcement,
                Tekla.Structures.Model.RebarGeometry rebarGeometry,
                Tekla.Structures.Model.RebarGeometry rebarGeometryNoHooks)
            {
                if (reinforcement == null || rebarGeometry == null || rebarGeometryNoHooks == null)
                {
                    throw new ArgumentNullException();
                }

                // Diameter, radii and shape are taken from the hooked geometry; the unhooked one
                // is used only for the hook test.
                this.Diameter = rebarGeometry.Diameter;
                this.BendingRadiuses = rebarGeometry.BendingRadiuses;
                this.Shape = rebarGeometry.Shape;

                this.StartHook = new RebarHookData();
                this.StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                this.EndHook = new RebarHookData();
                this.EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;

                // MandrelSize is set only when every radius matches the one before it within
                // tolerance. Radii 20, 20, 20 give 40; 20, 30 leave it at 0.
                if (this.BendingRadiuses.Count > 0)
                {
                    bool all = true;
                    for (int index = 1; index < this.BendingRadiuses.Count && all; index++)
                    {
                        // these are doubles so compare with tolerance
                        if (Compare.NE((double)this.BendingRadiuses[index - 1], (double)this.BendingRadiuses[index]))
                        {
                            all = false;
                            break;
                        }
                    }

                    if (all)
                    {
                        this.MandrelSize = (double)this.BendingRadiuses[0] * 2d;
                    }
                }
                else
                {
                    this.MandrelSize = 0;
                }

                // Hook data comes from whichever of the four reinforcement kinds matches; other
                // kinds keep the NO_HOOK defaults set above.
                if (reinforcement is SingleRebar)
                {
                    SingleRebar rebar = (reinforcement as SingleRebar);

                    StartHook = rebar.StartHook;
                    EndHook = rebar.EndHook;
                }
                else if (reinforcement is RebarGroup)
                {
                    RebarGroup rebarGroup = (reinforcement as RebarGroup);

                    StartHook = rebarGroup.StartHook;
                    EndHook = rebarGroup.EndHook;
                }
                else if (reinforcement is RebarMesh)
                {
                    RebarMesh rebarMesh = (reinforcement as RebarMesh);

                    StartHook = rebarMesh.StartHook;
                    EndHook = rebarMesh.EndHook;
                }
                else if (reinforcement is CircleRebarGroup)
                {
                    CircleRebarGroup rebarPerim = (reinforcement as CircleRebarGroup);

                    StartHook = rebarPerim.StartHook;
                    EndHook = rebarPerim.EndHook;
                }

                List<Point> pointsReal = Geo.ConvertPolygon(rebarGeometryNoHooks);
                List<Point> shape = Geo.ConvertPolygon(this.Shape);

                // no hook where the shape ends in the same point as the shape without hooks
                if (Geo.CompareTwoPoints3D(pointsReal.First(), shape.First()))
                {
                    // Equal start points mean the hooked shape adds nothing at the start.
                    StartHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                }

                if (Geo.CompareTwoPoints3D(pointsReal.Last(), shape.Last()))
                {
                    EndHook.Shape = RebarHookData.RebarHookShapeEnum.NO_HOOK;
                }

                // Runs after the hook checks and before the points are added to this list.
                this.ReadReinforcementData(reinforcement);

                // The list holds the shape points in polyline order.
                this.AddRange((this.Shape.Points.ToArray()).Cast<Point>().ToList());
            }

            /// <summary>
            /// UpdatePoints removes entries for hooks past 90°, and Reverse reverses the order in
            /// place.
            /// </summary>
            public System.Collections.ArrayList BendingRadiuses 
            {
                get { return this.bendingRadiuses; }
                private set { this.bendingRadiuses = value; }
            }
            public double Diameter 
            {
                get { return this.diameter; }
                private set { this.diameter = value; }
            }
            public RebarHookData EndHook 
            {
                get { return this.endHook; }
                private set { this.endHook = value; }
            }
            /// <summary>
            /// Stays 0 when the radii differ.
            /// </summary>
            public double MandrelSize 
            {
                get { return this.mandrelSize; }
                private set { this.mandrelSize = value; }
            }
            public string RebarSize 
            {
                get { return this.rebarSize; }
                private set { this.rebarSize = value; }
            }
            public PolyLine Shape 
            {
                get { return this.shape; }
                private set { this.shape = value; }
            }
            public RebarHookData StartHook 
            {
                get { return this.startHook; }
                private set { this.startHook= value; }
            }

            /// <summary>
            /// Reverese start and end.
            /// </summary>
            /// <returns></returns>
            public virtual void Reverse()
            {
                // Hooks swap and points and radii reverse, so start-based indexing reads the other
                // end.
                base.Reverse();

                RebarHookData startHook = this.StartHook;
                this.StartHook = this.EndHook;
                this.EndHook = startHook;

                this.Shape.Points.Reverse();
                this.BendingRadiuses.Reverse();
            }
            /// <summary>
            /// Checks if start or end hook is vertical and can be side of the shape.
            /// </summary>
            /// <returns></returns>
            public Tuple<bool, bool> UpdatePoints()
            {
                // The start end is checked first; reversing points and radii lets the same index-1
                // logic handle the end, and the second reversal restores the order.
                bool startVertical = this.UpdatePoint(this.StartHook);

                // if last point hook is vertical
                this.BendingRadiuses.Reverse();
                this.Shape.Points.Reverse();
                bool endVertical = this.UpdatePoint(this.EndHook);
                this.BendingRadiuses.Reverse();
                this.Shape.Points.Reverse();

                return new Tuple<bool, bool>(startVertical, endVertical);
            }
            #region Private

            /// <summary>
            /// Updates if rebar hook side is verticle.
            /// </summary>
            /// <param name="rebarHookAngleParameter"></param>
            /// <returns></returns>
            private bool UpdatePoint(RebarHookData rebarHookAngleParameter)
            {
                // Reports true only for a real hook on a shape with more than three points, at an
                // angle over 90° in either direction.
                bool startEndVertical = false;

                if (rebarHookAngleParameter.Shape != RebarHookData.RebarHookShapeEnum.NO_HOOK && this.Shape.Points.Count > 3)
                {
                    // Ranges are [−180, −90) and (90, 180]: 135° and −180° count, while ±90° does
                    // not.
                    if ((Compare.GE(rebarHookAngleParameter.Angle, -180) && Compare.LT(rebarHookAngleParameter.Angle, -90)) ||
                        (Compare.GT(rebarHookAngleParameter.Angle, 90) && Compare.LE(rebarHookAngleParameter.Angle, 180)))
                    {
                        startEndVertical = true;
                        // Removes the second radius from this end. Each call that returns true
                        // shortens the list by one.
                        this.BendingRadiuses.RemoveAt(1);
                    }
                }

                return startEndVertical;
            }
            #endregion
            #region Variables
            private System.Collections.ArrayList bendingRadiuses;
            private double diameter;
            private RebarHookData endHook;
            private double mandrelSize;
            private string rebarSize;
            private PolyLine shape;
            private RebarHookData startHook;
            #endregion
        }
        /// <summary>
        /// A length paired with the polyline points it came from. The length is kept separately and
        /// need not equal the distance between those points.
        /// </summary>
        [DebuggerDisplay("{Length}, Count = {Count}")]
        public class Segment : List<Point>
        {
            public Segment()
            {
                this.Length = 0;
            }

            public Segment(double length) : this()
            {
                this.Length = length;
            }
            /// <summary>
            /// Need values to sum properly
            /// </summary>
            /// <param name="length"></param>
            /// <param name="points"></param>
            public Segment(double length, params Point[] points) : this()
            {
                this.Length = length;

                this.AddRange(points);
            }
            /// <summary>
            /// Length of rebar segment
            /// </summary>
            public double Length { get { return this.length; } set { this.length = value; } }
            /// <summary>
            /// Start point of the longest part of the segment
            /// </summary>
            public Point MainPoint1 { get { return this.GetMainPoints(true); } }
            /// <summary>
            /// End point of the longest part of the segment
            /// </summary>
            public Point MainPoint2 { get { return this.GetMainPoints(false); } }
            /// <summary>
            /// Sums lenght of rebars properly.
            /// </summary>
            /// <param name="segment1"></param>
            /// <param name="segment2"></param>
            /// <returns></returns>
            public static RebarInfo.Segment operator +(Segment segment1, Segment segment2)
            {
                if (segment1 == null || segment2 == null)
                {
                    throw new ArgumentNullException();
                }

                // The sum keeps only the first operand's points.
                return new Segment(segment1.Length + segment2.Length, segment1.ToArray());
            }
            /// <summary>
            /// Sums length of rebars.
            /// </summary>
            /// <param name="segment1"></param>
            /// <param name="addedLength"></param>
            /// <returns></returns>
            public static RebarInfo.Segment operator +(Segment segment1, double addedLength)
            {
                if (segment1 == null)
                {
                    throw new ArgumentNullException();
                }

                // Returns a new Segment, so callers such as UpdateBendingAndRotations must store
                // the result back.
                return new Segment(segment1.Length + addedLength, segment1.ToArray());
            }
            /// <summary>
            /// Check if current length is lower by other length.
            /// </summary>
            /// <param name="segment1"></param>
            /// <param name="segment2"></param>
            /// <returns></returns>
            public static bool operator <(Segment segment1, Segment segment2)
            {
                // A null operand makes both < and > return false.
                if (segment1 == null || segment2 == null)
                {
                    return false;
                }

                return Compare.LT(segment1.Length, segment2.Length);
            }
            /// <summary>
            /// Check if current length is bigger by other length.
            /// </summary>
            /// <param name="segment1"></param>
            /// <param name="segment2"></param>
            /// <returns></returns>
            public static bool operator >(Segment segment1, Segment segment2)
            {
                if (segment1 == null || segment2 == null)
                {
                    return false;
                }

                return Compare.GT(segment1.Length, segment2.Length);
            }
            /// <summary>
            /// Checks if length is same and directions are parallel to other given.
            /// </summary>
            /// <param name="other"></param>
            /// <returns></returns>
            public bool AreSimilar(Segment other)
            {
                if (other == null)
                {
                    throw new ArgumentNullException();
                }

                // Lengths must be equal within tolerance before directions are compared.
                if (!Compare.EQ(this.Length, other.Length))
                {
                    return false;
                }

                Vector v = Geo.GetVectorLineSegment(this.MainPoint1, this.MainPoint2);
                Vector v2 = Geo.GetVectorLineSegment(other.MainPoint1, other.MainPoint2);

                double angle = v.GetAngleBetween(v2) * Constants.RAD_TO_DEG;
                // Parallel main parts in either direction count as similar.
                return Compare.ZR(angle) || Compare.EQ(angle, 180) || Compare.EQ(angle, 360) || Compare.EQ(angle, -180) || Compare.EQ(angle, -360);
            }
            /// <summary>
            /// Rounds length of rebar.
            /// </summary>
            /// <param name="digits"></param>
            public void Round(int digits)
            {
                // Uses Math.Round's default midpoint rule.
                this.Length = Math.Round(this.Length, digits);
            }
            #region Private

            /// <summary>
            /// Points of the longest part of segment are main points of segment.
            /// </summary>
            /// <param name="isFirst"></param>
            /// <returns></returns>
            private Point GetMainPoints(bool isFirst)
            {
                // An empty segment has no main points.
                if (Count == 0)
                {
                    return null;
                }

                int longestPartIndex = 0;
                double maxDistance = 0;
                // The longest pair of consecutive points wins, with ties keeping the first. For a
                // single point the loop does not run, so MainPoint2 reads index 1 and List throws.
                for (int index = 0; index < Count - 1; index++)
                {
                    double distance = Geo.GetDistanceBeetveenTwoPoints3D(this[index], this[index + 1]);
                    if (Compare.GT(distance, maxDistance))
                    {
                        longestPartIndex = index;
                        maxDistance = distance;
                    }
                }

                return isFirst ? this[longestPartIndex] : this[longestPartIndex + 1];
            }
            #endregion
            #region Variables
            private double length;
            #endregion
        }
        #endregion
        #region Enum
        /// <summary>
        /// Selects how lengths are built; RealTeklaLength is the constructor default and adds the
        /// diameter corrections.
        /// </summary>
        public enum SummaryType
        {
            RealTeklaLength,
        }
        #endregion
    }
}
