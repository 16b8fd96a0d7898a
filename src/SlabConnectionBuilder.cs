/*
 * Connects a first part (a Beam) to a second part in the model: it inserts marker beams, lays out
 * positions along the joint in a local work plane, and then places details, components, seams,
 * connections and cuts at those positions. CreateReferenceBeams must run first, since
 * CsecondMarker and CreferenceMarker are read back by CreateCentralLine, SetupWorkPlane and every
 * CalculateLocationDetail call. SetupWorkPlane inserts CmlcCentralLine and leaves the joint plane
 * active; CalculateSpacings needs that line and fills the position lists that the placement and
 * cut methods read. All methods share the settings in CdataPlugin, and some write values back into
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Tekla.Structures;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using pelnovel;
using GarraVio;

/// <summary>
/// Holds the state of one joint. The marker beams and position lists below are filled by the public
/// methods and read by later ones. The lists are only ever appended to, so a second run on the same
/// instance adds its positions to those of the first.
/// </summary>
internal class SlabConnectionBuilder
{
    //-----------------------------------------------------------------------------
    // data
    private StructuresDataPlugin CdataPlugin;
    /// <summary>
    /// Model whose work plane handler the methods switch. Most methods restore the plane they
    /// found, but SetupWorkPlane and PlaceJointDetails leave a new plane active, and every later
    /// call computes in that plane.
    /// </summary>
    private Tekla.Structures.Model.Model CplCurrentModel;
    private ArrayList CplObjectList;
    /// <summary>
    /// Localization that turns looked-up message keys into the prompt text shown when a detail,
    /// component, seam or connection fails to insert.
    /// </summary>
    private CSLocalization cdgLoc;

    // variables
    private double CdoubleFirstLength;
    /// <summary>
    /// Length of the joint along local X, from jointStartX to jointEndX as CalculateSpacings finds
    /// them for the current topOffsetSystem; it is the base span for locationSystem 2.
    /// </summary>
    private double CdoubleSecondLength;
    /// <summary>
    /// Span between the first and last layout positions once distStart and distEnd are taken off;
    /// for locationSystem 5 and 6 it is the sum of the two instead.
    /// </summary>
    private double CdoubleTotalLength;
    /// <summary>
    /// Part of the span left for equal intervals after the start and end extra gaps are removed;
    /// divided by numberExtraDet + 1 it gives CdoubleInterval.
    /// </summary>
    private double CdoubleLengthExtra;
    /// <summary>
    /// Number of start gaps parsed from extraDistStart, capped at Defaults.MaxPositions and set to
    /// 0 when their sum is below 0.1.
    /// </summary>
    private int CintNoExtraStart;
    /// <summary>
    /// Number of end gaps parsed from extraDistEnd, with the same cap and the same reset to 0 below
    /// a sum of 0.1.
    /// </summary>
    private int CintNoExtraEnd;
    /// <summary>
    /// Count of the used entries in _CdblLength. It starts at 2 (start offset plus one span) and
    /// grows by the start gaps, the intermediate positions and the end gaps.
    /// </summary>
    private int CintGapTotal;
    /// <summary>
    /// Sum of the start gaps; a value of 0 switches the start gaps off.
    /// </summary>
    private double CdoubleExtraStart;
    private double CdoubleExtraEnd;
    /// <summary>
    /// Equal spacing between intermediate positions. Example: span 3200, start gaps 300, no end
    /// gaps and numberExtraDet 3 give (3200 - 300) / 4 = 725.
    /// </summary>
    private double CdoubleInterval;
    /// <summary>
    /// Midpoint of the joint extent on local X, with Y and Z 0; every placement method uses it for
    /// position choice 2.
    /// </summary>
    private Point CdblInterPoint;
    /// <summary>
    /// Beam that CreateCentralLine inserts on the chosen edge of the second part. Later methods
    /// select it to read its end points in whichever work plane is active at that time.
    /// </summary>
    private Beam CmlcCentralLine;
    /// <summary>
    /// Vertical 100-long beam at the point read from the second part's report properties; its start
    /// point is reselected as a reference point inside the second part.
    /// </summary>
    private Beam CsecondMarker;
    /// <summary>
    /// Vertical 100-long beam at the point found by CalculateStart_EndOfCL; its start sets the
    /// plane origin in SetupWorkPlane and the X direction of the slicing plane in
    /// CreateCentralLine.
    /// </summary>
    private Beam CreferenceMarker;
    /// <summary>
    /// Start gaps parsed from extraDistStart; they go into _CdblLength right after the start
    /// offset.
    /// </summary>
    private List<double> CdblGapSplitStart = new List<double>();
    /// <summary>
    /// End gaps parsed from extraDistEnd; they go into _CdblLength after the equal intervals.
    /// </summary>
    private List<double> CdblGapSplitEnd = new List<double>();

    //** these variables keep the data from spliting the central line
    private double[] _CdblLength = new double[3 * Defaults.MaxPositions];
    /// <summary>
    /// Running sums of _CdblLength above, giving every layout position from first to last after
    /// leftRight has dropped the start or the end; position choice 1 reads it.
    /// </summary>
    private List<Point> CdblPointList = new List<Point>();
    /// <summary>
    /// The start position, the end position, or both, as leftRight selects; position choice 3 reads
    /// it.
    /// </summary>
    private List<Point> CdblEndList = new List<Point>();
    /// <summary>
    /// Positions strictly between the first and last, taken before leftRight trims the sums, so
    /// trimming never changes this list; position choice 4 and the fallback branches read it.
    /// </summary>
    private List<Point> CdblInnerList = new List<Point>();
    /// <summary>
    /// Positions from distanceList1 that lie strictly inside the joint extent, with Y and Z 0;
    /// position choice 5 reads it.
    /// </summary>
    private List<Point> CdblFreeList1 = new List<Point>();
    /// <summary>
    /// Positions from distanceList2 that lie strictly inside the joint extent, with Y and Z 0;
    /// position choice 6 reads it.
    /// </summary>
    private List<Point> CdblFreeList2 = new List<Point>();
    //** end of variables from cutting central line

    //-----------------------------------------------------------------------------
    // class constructor
    public SlabConnectionBuilder()
    {
    }

    // class constructor
    public SlabConnectionBuilder(ref StructuresDataPlugin daPlugin, ref Tekla.Structures.Model.Model dadaCurrentModel, CSLocalization dgLoc)
    {
        // CalculateSpacings rewrites distStart and numberExtraDet on CdataPlugin and the cut
        // methods fill defaults into it, so these fields hold changed values after those calls.
        CdataPlugin = daPlugin;
        CplCurrentModel = dadaCurrentModel;
        CplObjectList = new ArrayList();
        cdgLoc = dgLoc;
    }

    #region Start Point and End Point

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: IsPartFlipped
    //  - checks if the part lies above or below the local XY plane
    // PARAMETER LIST: part
    // BOOLEAN RETURN: true or false
    //-----------------------------------------------------------------------------
    private bool IsPartFlipped(Part aPart)
    {
        // Decides from the part's bounding box in the current work plane whether the part reaches
        // farther below Z 0 than above it. Examples: Z from -300 to 20 gives true; -20 to 300
        // gives false; 50 to 300 gives false; -300 to -20 gives true; a box from 0 to 0 keeps the
        // initial true. The result depends on the plane active at the call, and the callers call
        // it under different planes.
        aPart.Select();
        Solid APsolid = aPart.GetSolid();
        // Absolute values compare how far each bound reaches from Z 0, regardless of sign.
        double dMinZ = Math.Abs(APsolid.MinimumPoint.Z);
        double dMaxZ = Math.Abs(APsolid.MaximumPoint.Z);
        bool dbPartFlipped = true;
        // The lower bound reaches farther, so its sign decides. Its Z cannot be 0 here, because
        // its magnitude exceeds a non-negative value.
        if (dMinZ > dMaxZ)
        {
            if (APsolid.MinimumPoint.Z < 0)
            {
                dbPartFlipped = true;
            }
            else if (APsolid.MinimumPoint.Z > 0)
            {
                dbPartFlipped = false;
            }
            return dbPartFlipped;
        }
        // The upper bound reaches at least as far, and any part that rises above Z 0 counts as not
        // flipped.
        if (APsolid.MaximumPoint.Z > 0)
        {
            dbPartFlipped = false;
            return dbPartFlipped;
        }
        // Getting here means the maximum Z is at most 0, and the result is true whether this test
        // passes or not.
        if (APsolid.MinimumPoint.Z < 0)
        {
            dbPartFlipped = true;
        }
        return dbPartFlipped;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: AdjustTopOffset
    // PARAMETER LIST: first wall, second part, coordinate system to adjust
    //-----------------------------------------------------------------------------
    private void AdjustTopOffset(Beam aFirst, Part aSecondPart, CoordinateSystem aCoordSys)
    {
        // Moves the origin Z of aCoordSys so the final plane sits at a level given by
        // topOffsetSystem and topOffsetVal. Settings 0 to 2 go to the first part's face on the
        // flipped side (minimum Z when flipped, maximum otherwise) and add the offset outward.
        // Settings 3, 4, 5 and 9 keep Z and only add or subtract the offset. Settings 6 to 8 go to
        // the opposite face and apply the offset back inward. Any other value leaves the system
        // unchanged.
        bool isFlipped = IsPartFlipped(aSecondPart);
        // The bounds are read in the plane active at the call. SetupWorkPlane calls this after
        // moving the plane to the joint, so the Z values are relative to that plane.
        Solid wallSolid = aFirst.GetSolid();

        int top_offset_selection = CdataPlugin.topOffsetSystem;
        if (top_offset_selection == 0 || top_offset_selection == 1 || top_offset_selection == 2)
        {
            if (isFlipped)
            {
                aCoordSys.Origin.Z += wallSolid.MinimumPoint.Z;
                aCoordSys.Origin.Z -= CdataPlugin.topOffsetVal;
            }
            else
            {
                // Example: not flipped, maximum Z 250 and topOffsetVal 20 give origin Z + 270.
                aCoordSys.Origin.Z += wallSolid.MaximumPoint.Z;
                aCoordSys.Origin.Z += CdataPlugin.topOffsetVal;
            }
            return;
        }
        if (top_offset_selection == 3 || top_offset_selection == 4 || top_offset_selection == 5 || top_offset_selection == 9)
        {
            if (isFlipped)
            {
                aCoordSys.Origin.Z -= CdataPlugin.topOffsetVal;
            }
            else
            {
                aCoordSys.Origin.Z += CdataPlugin.topOffsetVal;
            }
            return;
        }
        if (top_offset_selection != 6 && top_offset_selection != 7 && top_offset_selection != 8)
        {
            return;
        }
        // Settings 6 to 8 use the face opposite to that of 0 to 2. Example: flipped, maximum Z 250
        // and offset 20 give origin Z + 230.
        if (isFlipped)
        {
            aCoordSys.Origin.Z += wallSolid.MaximumPoint.Z;
            aCoordSys.Origin.Z -= CdataPlugin.topOffsetVal;
        }
        else
        {
            aCoordSys.Origin.Z += wallSolid.MinimumPoint.Z;
            aCoordSys.Origin.Z += CdataPlugin.topOffsetVal;
        }
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CalculateStart_EndOfCL
    // PARAMETER LIST: first wall, second part, aHss
    //  - calculates location (start or end) of central line on first wall
    // RETURN VALUE: calculated point
    //-----------------------------------------------------------------------------
    private void CalculateStart_EndOfCL(Beam aFirst, Part aSecond, ref Point aHss)
    {
        // Finds where a line through CsecondMarker that runs along the second part meets the plane
        // of the first part, and returns that point in aHss. Two directions are tried: the part's
        // own direction and that direction turned a quarter about Y. The hit whose X-Z position
        // lies closer to the first part's axis segment wins. CsecondMarker must already exist, and
        // CreateReferenceBeams calls this only after it has inserted that marker.
        CoordinateSystem dCsFirst = aFirst.GetCoordinateSystem();
        // First part's local X axis as a line; its segment from the origin to origin + AxisX is
        // what the hits are measured against.
        Line Lfirst = new Line(dCsFirst.Origin, dCsFirst.Origin + dCsFirst.AxisX);
        CoordinateSystem dCsSecond = aSecond.GetCoordinateSystem();
        Line Lsecond;
        // For a contour plate the longest contour edge gives the direction. Ties keep the earlier
        // edge, because GT is strict.
        if (aSecond is ContourPlate)
        {
            ContourPlate cPl = aSecond as ContourPlate;
            int iStart = 0;
            double dMaxLength = float.MinValue;
            for (int i = 0; i < cPl.Contour.ContourPoints.Count; i++)
            {
                ContourPoint cPnt1 = cPl.Contour.ContourPoints[i] as ContourPoint;
                // The modulo wraps the last point back to the first, so the closing edge of the
                // contour is compared too.
                ContourPoint cPnt2 = cPl.Contour.ContourPoints[(i + 1) % cPl.Contour.ContourPoints.Count] as ContourPoint;
                double dLengthTemp = Distance.PointToPoint(cPnt1, cPnt2);
                if (Compare.GT(dLengthTemp, dMaxLength))
                {
                    dMaxLength = dLengthTemp;
                    iStart = i;
                }
            }
            Lsecond = new Line(cPl.Contour.ContourPoints[iStart] as Point, cPl.Contour.ContourPoints[(iStart + 1) % cPl.Contour.ContourPoints.Count] as Point);
        }
        else
        {
            // For other parts the direction is the second part's own local X axis.
            Lsecond = new Line(dCsSecond.Origin, dCsSecond.Origin + dCsSecond.AxisX);
        }

        CsecondMarker.Select();
        // Only the direction of Lsecond is kept; its origin moves to CsecondMarker's start, a
        // point taken from the second part's report properties.
        Lsecond.Origin = new Point(CsecondMarker.StartPoint.X, CsecondMarker.StartPoint.Y, CsecondMarker.StartPoint.Z);
        // Plane built from the first part's coordinate system, so both hits lie on the first
        // part's local XY plane.
        GeometricPlane geoPlFirst = new GeometricPlane(dCsFirst);
        // First local Intersection
        Point HssPointFirst = Intersection.LineToPlane(Lsecond, geoPlFirst);
        // Swapping X and Z and then negating the new Z turns (x, y, z) into (z, y, -x), a quarter
        // turn about Y. Example: (1, 0, 0) becomes (0, 0, -1). When the first direction runs
        // parallel to the plane and gives no hit, this turned one can still give one.
        double doubleTemp = Lsecond.Direction.X;
        Lsecond.Direction.X = Lsecond.Direction.Z;
        Lsecond.Direction.Z = doubleTemp;
        Lsecond.Direction.Z *= -1;
        Point HssPointSec = Intersection.LineToPlane(Lsecond, geoPlFirst);

        // MaxValue stands for no hit, so a missing intersection loses the comparison below. When
        // both are missing, HssPointSec, which is null, is returned.
        double distA = double.MaxValue;
        double distB = double.MaxValue;
        if (HssPointFirst != null)
        {
            // The hit's Y is replaced with the axis Y, so only its X and Z offset from the axis
            // segment count.
            distA = Distance.PointToLineSegment(new Point(HssPointFirst.X, Lfirst.Origin.Y, HssPointFirst.Z), new LineSegment(new Point(Lfirst.Origin), new Point(Lfirst.Origin + Lfirst.Direction)));
        }
        if (HssPointSec != null)
        {
            distB = Distance.PointToLineSegment(new Point(HssPointSec.X, Lfirst.Origin.Y, HssPointSec.Z), new LineSegment(new Point(Lfirst.Origin), new Point(Lfirst.Origin + Lfirst.Direction)));
        }
        // Both hits lie on the segment, so the tie is broken by how close each hit is to the end
        // of the second part's axis that lies nearer the first part's axis.
        if (Compare.EQ(distA, 0) && Compare.EQ(distB, 0))
        {
            // Distances from the second part's origin and from origin + AxisX to the first part's
            // axis line.
            double dist1 = Distance.PointToLine(dCsSecond.Origin, Lfirst);
            double dist2 = Distance.PointToLine(dCsSecond.Origin + dCsSecond.AxisX, Lfirst);
            Point endOfLine;
            if (dist1 < dist2) endOfLine = dCsSecond.Origin;
            else endOfLine = dCsSecond.Origin + dCsSecond.AxisX;
            distA = Distance.PointToPoint(new Point(HssPointFirst.X, Lfirst.Origin.Y, HssPointFirst.Z), endOfLine);
            distB = Distance.PointToPoint(new Point(HssPointSec.X, Lfirst.Origin.Y, HssPointSec.Z), endOfLine);
        }

        // Ties go to the turned hit, because only a strictly smaller distA selects the first one.
        if (distA < distB)
        {
            aHss = HssPointFirst;
            return;
        }
        aHss = HssPointSec;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: AdjustStartOfCL
    // PARAMETER LIST: coord sys
    //  - adjusts positon of trend to the intersection reference point
    // RETURN VALUE: adjusted coord sys
    //-----------------------------------------------------------------------------
    private void AdjustStartOfCL(ref CoordinateSystem aCs)
    {
        // Puts the origin at CreferenceMarker's start in X and Y, read in the current work plane
        // after Select. Z stays as given, which is 0 when SetupWorkPlane calls this.
        CreferenceMarker.Select();
        Point pointStart = CreferenceMarker.StartPoint;
        aCs.Origin.X = pointStart.X;
        aCs.Origin.Y = pointStart.Y;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: AdjustTrendToCentralLine
    // PARAMETER LIST: second part, coord sys
    //  - adjusts positon of trend to central line
    // RETURN VALUE: adjusted coord sys
    //-----------------------------------------------------------------------------
    private void AdjustTrendToCentralLine(Part aSecond, ref CoordinateSystem aCs)
    {
        // Moves the origin to the middle of CmlcCentralLine in X and Y. In Z it goes to the lower
        // end height when the second part is flipped and to the higher one otherwise. Example:
        // ends at Z 0 and 200, not flipped, give Z 200. The axes are left as given.
        CmlcCentralLine.Select();
        if (IsPartFlipped(aSecond))
        {
            aCs.Origin.Z = CmlcCentralLine.StartPoint.Z < CmlcCentralLine.EndPoint.Z ? CmlcCentralLine.StartPoint.Z : CmlcCentralLine.EndPoint.Z;
        }
        else
        {
            aCs.Origin.Z = CmlcCentralLine.StartPoint.Z > CmlcCentralLine.EndPoint.Z ? CmlcCentralLine.StartPoint.Z : CmlcCentralLine.EndPoint.Z;
        }
        aCs.Origin.X = (CmlcCentralLine.StartPoint.X + CmlcCentralLine.EndPoint.X) / 2;
        aCs.Origin.Y = (CmlcCentralLine.StartPoint.Y + CmlcCentralLine.EndPoint.Y) / 2;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: AdjustTrendToMiddlePointOfCL
    // PARAMETER LIST: coord sys
    //  - adjusts positon of trend to middle point of central line
    // RETURN VALUE: adjusted coord sys
    //-----------------------------------------------------------------------------
    private void AdjustTrendToMiddlePointOfCL(ref CoordinateSystem aCs)
    {
        // Centres the system on CmlcCentralLine and turns its X axis along the line, as the half
        // vector from the middle to the end point, with Y along the current plane's Y. Example:
        // ends (0, 0, 0) and (1000, 0, 200) give origin (500, 0, 100) and X axis (500, 0, 100).
        CmlcCentralLine.Select();
        Point middlePoint = CalculateMiddlePoint(CmlcCentralLine.StartPoint, CmlcCentralLine.EndPoint);
        Vector cCmlc = new Vector(0, 0, 0);
        cCmlc.X = CmlcCentralLine.EndPoint.X - middlePoint.X;
        cCmlc.Y = CmlcCentralLine.EndPoint.Y - middlePoint.Y;
        cCmlc.Z = CmlcCentralLine.EndPoint.Z - middlePoint.Z;
        aCs.Origin = new Point(middlePoint);
        aCs.AxisX = new Vector(cCmlc);
        aCs.AxisY = new Vector(0, 1000, 0);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: GetWallAxis
    // PARAMETER LIST: first wall
    // RETURN VALUE: the wall's axis
    //-----------------------------------------------------------------------------
    private Line GetWallAxis(Beam aFirst)
    {
        // Returns the first part's local X axis as a line through its origin, in the current work
        // plane; CreateCentralLine measures edge distances to it.
        aFirst.Select();
        CoordinateSystem cCsbFirst = aFirst.GetCoordinateSystem();
        Line wallAxis = new Line();
        wallAxis.Origin = new Point(cCsbFirst.Origin);
        wallAxis.Direction = new Vector(cCsbFirst.AxisX);
        return wallAxis;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CalculateFaceArea
    // PARAMETER LIST: list of points (XZ polygon)
    // RETURN VALUE: area of the polygon
    //-----------------------------------------------------------------------------
    private double CalculateFaceArea(ref ArrayList aList)
    {
        // Shoelace formula over X and Z, with Y ignored; the absolute value makes either winding
        // work. Example: (0, 0), (10, 0), (10, 10), (0, 10) in X-Z sum to 200, halved to 100. An
        // empty list and lists of one or two points give 0.
        double dblArea = 0;
        for (int i = 0; i < aList.Count; i++)
        {
            int next = (i + 1) % aList.Count;
            dblArea += (aList[i] as Point).X * (aList[next] as Point).Z;
            dblArea -= (aList[i] as Point).Z * (aList[next] as Point).X;
        }
        dblArea = dblArea / 2;
        if (dblArea < 0.0)
        {
            return -dblArea;
        }
        return dblArea;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CalculateContourArea
    // PARAMETER LIST: list of points (XZ polygon)
    // RETURN VALUE: area of the polygon
    //-----------------------------------------------------------------------------
    private double CalculateContourArea(ref ArrayList aList)
    {
        // Same X-Z shoelace area as CalculateFaceArea; CreateCutPlate uses it to compare candidate
        // plate outlines.
        double dblArea = 0;
        for (int i = 0; i < aList.Count; i++)
        {
            int next = (i + 1) % aList.Count;
            dblArea += (aList[i] as Point).X * (aList[next] as Point).Z;
            dblArea -= (aList[i] as Point).Z * (aList[next] as Point).X;
        }
        dblArea = dblArea / 2;
        if (dblArea < 0.0)
        {
            return -dblArea;
        }
        return dblArea;
    }
    #endregion

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CreateCentralLine
    // PARAMETER LIST: first wall, second part
    //  - finds the edge of the second part closest to the first wall and
    //    creates the central line on it
    // RETURN VALUE: n/a
    //-----------------------------------------------------------------------------
    private void CreateCentralLine(Beam aFirst, Part aSecond)
    {
        // Inserts CmlcCentralLine on the edge of the second part's largest cross-section that lies
        // closest to the first part's axis. It sets a temporary plane whose X axis points from a
        // point on the second part toward CreferenceMarker, slices the solid with planes at fixed
        // local Y, and takes the largest slice. It splits that outline at a bottom and a top
        // vertex and scores each edge by the distance of its midpoint from the wall axis. The
        // caller's plane is restored at the end.
        CoordinateSystem cplane = new CoordinateSystem();
        CoordinateSystem cCsSecond = aSecond.GetCoordinateSystem();
        WorkPlaneHandler workPlaneHandler = CplCurrentModel.GetWorkPlaneHandler();
        // Saved so that the caller's plane is back when this returns; the beam itself is inserted
        // while the temporary plane is active.
        TransformationPlane savedPlane = workPlaneHandler.GetCurrentTransformationPlane();

        CreferenceMarker.Select();
        Point intersectionPoint = CreferenceMarker.StartPoint;
        // Contour plates take the origin from CsecondMarker and the plate's normal (AxisX cross
        // AxisY) as Y axis; other parts take the middle of their X axis and the current Y.
        if (aSecond is ContourPlate)
        {
            CsecondMarker.Select();
            cplane.Origin = CsecondMarker.StartPoint;
            cplane.AxisY = Vector.Cross(cCsSecond.AxisX, cCsSecond.AxisY);
        }
        else
        {
            // (Origin + Origin + AxisX) / 2 equals Origin + AxisX / 2. Example: origin X 100 and
            // AxisX X 4000 give 2100.
            cplane.Origin.X = (cCsSecond.Origin.X + cCsSecond.Origin.X + cCsSecond.AxisX.X) / 2;
            cplane.Origin.Y = (cCsSecond.Origin.Y + cCsSecond.Origin.Y + cCsSecond.AxisX.Y) / 2;
            cplane.Origin.Z = (cCsSecond.Origin.Z + cCsSecond.Origin.Z + cCsSecond.AxisX.Z) / 2;
            cplane.AxisY = new Vector(0, 1000, 0);
        }
        // The X axis runs from the origin toward the reference point, so local X points across the
        // joint toward it.
        cplane.AxisX.X = intersectionPoint.X - cplane.Origin.X;
        cplane.AxisX.Y = intersectionPoint.Y - cplane.Origin.Y;
        cplane.AxisX.Z = intersectionPoint.Z - cplane.Origin.Z;
        // When the origin and the reference point coincide, the X axis falls back to the second
        // part's axis turned about Y as (-z, y, x), because a zero axis cannot define a plane.
        if (Compare.EQ(cplane.AxisX.X, 0) && Compare.EQ(cplane.AxisX.Y, 0) && Compare.EQ(cplane.AxisX.Z, 0))
        {
            cplane.AxisX.X = cCsSecond.AxisX.Z * -1;
            cplane.AxisX.Y = cCsSecond.AxisX.Y;
            cplane.AxisX.Z = cCsSecond.AxisX.X;
        }
        // Faces and vertices found from here on are in this plane's coordinates, and the central
        // line beam is inserted in it.
        workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(cplane));

        aSecond.Select();
        Solid dslSolid = aSecond.GetSolid();
        // Each call cuts the solid with the plane through the three given points. All three share
        // one local Y, so this first cut is the plane Y = 0, parallel to local X-Z. The result is
        // a list of faces, each a list of points.
        ArrayList facesMiddle = Intersect.IntersectAllFaces(dslSolid, new Point(0, 0, 0), new Point(1000, 0, 0), new Point(0, 0, 1000));
        // Two more slices lie 2 inside the minimum and maximum Y bounds, so a slice can hit the
        // solid even when Y = 0 misses it.
        ArrayList facesMin = Intersect.IntersectAllFaces(dslSolid, new Point(0, dslSolid.MinimumPoint.Y + 2, 0), new Point(1000, dslSolid.MinimumPoint.Y + 2, 0), new Point(0, dslSolid.MinimumPoint.Y + 2, 1000));
        ArrayList facesMax = Intersect.IntersectAllFaces(dslSolid, new Point(0, dslSolid.MaximumPoint.Y - 2, 0), new Point(1000, dslSolid.MaximumPoint.Y - 2, 0), new Point(0, dslSolid.MaximumPoint.Y - 2, 1000));
        ArrayList faceGroups = new ArrayList();
        faceGroups.Add(facesMiddle);
        faceGroups.Add(facesMin);
        faceGroups.Add(facesMax);
        // With no face at Y = 0, a fourth slice halfway between the Y bounds is added.
        if (((ArrayList)faceGroups[0]).Count == 0)
        {
            double middleY = (dslSolid.MinimumPoint.Y + dslSolid.MaximumPoint.Y) / 2;
            faceGroups.Add(Intersect.IntersectAllFaces(dslSolid, new Point(0, middleY, 0), new Point(1000, middleY, 0), new Point(0, middleY, 1000)));
        }

        // the largest face is used
        int groupIndex = 0;
        int faceIndex = 0;
        // Starting at 0 with a strict GT, a face needs a positive area to be picked; when none has
        // one, face 0 of group 0 is used.
        double maxArea = 0;
        for (int i = 0; i < faceGroups.Count; i++)
        {
            ArrayList group = faceGroups[i] as ArrayList;
            for (int n = 0; n < group.Count; n++)
            {
                ArrayList face = group[n] as ArrayList;
                double area = CalculateFaceArea(ref face);
                if (Compare.GT(area, maxArea))
                {
                    groupIndex = i;
                    faceIndex = n;
                    maxArea = area;
                }
            }
        }
        ArrayList largestFace = (ArrayList)((ArrayList)faceGroups[groupIndex])[faceIndex];
        // Flattening Y to 0 puts every vertex in the local X-Z plane, so the edges below are
        // measured in that plane.
        for (int i = 0; i < largestFace.Count; i++)
        {
            (largestFace[i] as Point).Y = 0.0;
        }

        // Bottom vertex: the one with the largest X among the vertices within 50 of the solid's
        // minimum Z. On equal X a later vertex replaces the kept one unless its Z is lower, so
        // ties keep the higher Z.
        int bottomIndex = 0;
        double maxX = double.MinValue;
        double bottomZ = 0.0;
        for (int i = 0; i < largestFace.Count; i++)
        {
            Point vertex = largestFace[i] as Point;
            // Compare.IN keeps vertices within 50 of the minimum Z; GE lets a vertex with equal X
            // reach the tie rule.
            if (Compare.IN(vertex.Z, dslSolid.MinimumPoint.Z - 50, dslSolid.MinimumPoint.Z + 50) && Compare.GE(vertex.X, maxX))
            {
                bool takeVertex = true;
                if (Compare.EQ(vertex.X, maxX))
                {
                    if (Compare.LT(vertex.Z, bottomZ)) takeVertex = false;
                }
                if (takeVertex)
                {
                    maxX = vertex.X;
                    bottomZ = vertex.Z;
                    bottomIndex = i;
                }
            }
        }
        int topIndex = 0;
        maxX = double.MinValue;
        double topZ = 0;
        // Finds the vertex with the largest X within 50 of the top Z. Ties on X keep the lower Z.
        for (int i = 0; i < largestFace.Count; i++)
        {
            Point vertex = largestFace[i] as Point;
            if (Compare.IN(vertex.Z, dslSolid.MaximumPoint.Z - 50, dslSolid.MaximumPoint.Z + 50) && Compare.GE(vertex.X, maxX))
            {
                bool takeVertex = true;
                if (Compare.EQ(vertex.X, maxX))
                {
                    if (Compare.GT(vertex.Z, topZ)) takeVertex = false;
                }
                if (takeVertex)
                {
                    maxX = vertex.X;
                    topZ = vertex.Z;
                    topIndex = i;
                }
            }
        }

        // The two vertices split the contour into two chains. forwardChain runs forward between them.
        // wrappedChain wraps around the remaining part and is closed back to the start vertex.
        if (bottomIndex > topIndex)
            Swap<int>(ref bottomIndex, ref topIndex);

        // Example with 6 vertices, bottom 1 and top 4: forwardChain is 1, 2, 3, 4 and wrappedChain
        // is 4, 5, 0, 1, so the two chains share both split vertices. When bottom equals top, each
        // chain holds only that vertex.
        ArrayList forwardChain = new ArrayList();
        ArrayList wrappedChain = new ArrayList();
        for (int i = bottomIndex; i <= topIndex; i++)
        {
            forwardChain.Add(largestFace[i]);
        }
        for (int i = topIndex; i % largestFace.Count != bottomIndex; i++)
        {
            wrappedChain.Add(largestFace[i % largestFace.Count]);
        }
        // Closing wrappedChain with the bottom vertex makes its last edge end where forwardChain
        // starts.
        wrappedChain.Add(largestFace[bottomIndex]);

        // The edge search needs at least two vertices; with fewer, no central line is inserted and
        // CmlcCentralLine keeps its earlier value.
        if (largestFace.Count > 1)
        {
            bool inForwardChain = true;
            int edgeIndex = 0;
            Line wallAxis = GetWallAxis(aFirst);
            double minDistance = double.MaxValue;
            // Each edge joins consecutive chain points, and the edge whose midpoint lies nearest
            // the wall axis wins. Strict < keeps the first edge found on ties, and forwardChain
            // edges are tested first.
            for (int i = 0; i < forwardChain.Count - 1; i++)
            {
                Point edgeMiddle = CalculateMiddlePoint(forwardChain[i] as Point, forwardChain[i + 1] as Point);
                double distance = Distance.PointToLine(edgeMiddle, wallAxis);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    edgeIndex = i;
                    inForwardChain = true;
                }
            }
            for (int n = 0; n < wrappedChain.Count - 1; n++)
            {
                Point edgeMiddle = CalculateMiddlePoint(wrappedChain[n] as Point, wrappedChain[n + 1] as Point);
                double distance = Distance.PointToLine(edgeMiddle, wallAxis);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    edgeIndex = n;
                    inForwardChain = false;
                }
            }
            // A non-zero borderIndex picks the edge by its 1-based number instead, but inside
            // whichever chain held the nearest edge.
            if (CdataPlugin.borderIndex != 0)
            {
                edgeIndex = CdataPlugin.borderIndex - 1;
            }
            if (inForwardChain)
            {
                // An index past the chain falls back to count - 2, the chain's last edge. An index
                // of count - 1 stays, and the modulo then joins the last point back to the first.
                // Example: with four points, index 3 gives the edge from point 3 to point 0.
                if (!(edgeIndex < forwardChain.Count)) edgeIndex = forwardChain.Count - 2;
                CmlcCentralLine = new Beam(forwardChain[edgeIndex] as Point, forwardChain[(edgeIndex + 1) % forwardChain.Count] as Point);
                CmlcCentralLine.Profile.ProfileString = StringLookup.ata(18913);
            }
            else
            {
                if (!(edgeIndex < wrappedChain.Count)) edgeIndex = wrappedChain.Count - 2;
                CmlcCentralLine = new Beam(wrappedChain[edgeIndex] as Point, wrappedChain[(edgeIndex + 1) % wrappedChain.Count] as Point);
                CmlcCentralLine.Profile.ProfileString = StringLookup.ata(18913);
            }
            // Class and profile come from fixed lookup entries, which all the marker beams share.
            CmlcCentralLine.Class = StringLookup.ata(18904);
            // Inserted in the temporary plane; later methods reselect it to read its ends in their
            // own plane.
            CmlcCentralLine.Insert();
        }
        workPlaneHandler.SetCurrentTransformationPlane(savedPlane);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CreateReferenceBeams
    // PARAMETER LIST: first wall, second part
    //  - creates the reference beams for the second part and the intersection
    // RETURN VALUE: n/a
    //-----------------------------------------------------------------------------
    public void CreateReferenceBeams(Beam aFirst, Part aSecond)
    {
        // Inserts the two marker beams that the later steps read. CsecondMarker goes at a point
        // reported by the second part, in global coordinates. CreferenceMarker goes at the point
        // found by CalculateStart_EndOfCL, in a plane based on the first part. Both are 100 long
        // and vertical in the plane they are inserted in. The caller's plane is restored at the
        // end.
        double pointX = 0;
        double pointY = 0;
        double pointZ = 0;
        aSecond.Select();
        // The three report values are the coordinates of a point on the second part.
        // CsecondMarker marks that point with a 100-long vertical helper beam in global coordinates.
        aSecond.GetReportProperty(StringLookup.ata(19056), ref pointX);
        aSecond.GetReportProperty(StringLookup.ata(19050), ref pointY);
        aSecond.GetReportProperty(StringLookup.ata(19052), ref pointZ);

        WorkPlaneHandler workPlaneHandler = CplCurrentModel.GetWorkPlaneHandler();
        TransformationPlane savedPlane = workPlaneHandler.GetCurrentTransformationPlane();
        // An empty transformation plane means global coordinates, so CsecondMarker is created in global
        // space.
        workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane());

        // Start at the reported point, end 100 higher in Z.
        CsecondMarker = new Beam(new Point(pointX, pointY, pointZ), new Point(pointX, pointY, pointZ + 100));
        CsecondMarker.Class = StringLookup.ata(18904);
        CsecondMarker.Profile.ProfileString = StringLookup.ata(18913);
        CsecondMarker.Insert();
        // The first part's system sets the plane for the reference point. When the second part is
        // not flipped in it, that plane is replaced by one at (0, 0, 0) with a reversed X axis,
        // and the reference point is found and inserted there.
        aFirst.Select();
        CoordinateSystem csFirst = aFirst.GetCoordinateSystem();
        workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(csFirst));
        if (!IsPartFlipped(aSecond))
        {
            workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(new Point(0, 0, 0), new Vector(-1000, 0, 0), new Vector(0, 1000, 0)));
        }
        Point referencePoint = new Point();
        CalculateStart_EndOfCL(aFirst, aSecond, ref referencePoint);
        // The marker runs 100 up from the reference point; only its start point is read later.
        CreferenceMarker = new Beam(new Point(referencePoint), new Point(referencePoint.X, referencePoint.Y, referencePoint.Z + 100));
        CreferenceMarker.Class = StringLookup.ata(18904);
        CreferenceMarker.Profile.ProfileString = StringLookup.ata(18913);
        CreferenceMarker.Insert();
        // Restores the caller's plane, so both markers stay where they were inserted whatever
        // plane comes next.
        workPlaneHandler.SetCurrentTransformationPlane(savedPlane);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: SetupWorkPlane
    // PARAMETER LIST: first wall, second part
    //  - creates the central line and sets the work plane to it
    // RETURN VALUE: n/a
    //-----------------------------------------------------------------------------
    public void SetupWorkPlane(Beam aFirst, Part aSecond)
    {
        // Builds the joint's work plane in three steps. It first sets the plane of the first part,
        // with X reversed when the second part is not flipped, and creates CmlcCentralLine there.
        // It then sets a plane placed by topOffsetSystem, and finally one shifted in Z by
        // AdjustTopOffset. The last plane stays active on return, and CalculateSpacings and the
        // placement methods work in it. CreateReferenceBeams must have run first.
        WorkPlaneHandler workPlaneHandler = CplCurrentModel.GetWorkPlaneHandler();
        CoordinateSystem csFirst = aFirst.GetCoordinateSystem();
        workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(csFirst));
        if (!IsPartFlipped(aSecond))
        {
            workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(new Point(0, 0, 0), new Vector(-1000, 0, 0), new Vector(0, 1000, 0)));
        }
        // Runs in the plane just set, which is built the same way as the plane
        // CreateReferenceBeams used for the reference point.
        CreateCentralLine(aFirst, aSecond);
        CoordinateSystem planeCs = new CoordinateSystem(new Point(0, 0, 0), new Vector(1000, 0, 0), new Vector(0, 1000, 0));
        // top offset
        int topOffsetSystem = CdataPlugin.topOffsetSystem;
        // Settings 0, 1, 3, 4, 6 and 7 anchor the plane at the reference marker; 2, 5 and 8 at the
        // central line's middle at one of its end heights; all others, 9 included, at the central
        // line's middle with X along the line.
        if (topOffsetSystem == 0 || topOffsetSystem == 1 || topOffsetSystem == 3 || topOffsetSystem == 4 || topOffsetSystem == 6 || topOffsetSystem == 7)
        {
            AdjustStartOfCL(ref planeCs);
        }
        else if (topOffsetSystem == 2 || topOffsetSystem == 5 || topOffsetSystem == 8)
        {
            AdjustTrendToCentralLine(aSecond, ref planeCs);
        }
        else
        {
            AdjustTrendToMiddlePointOfCL(ref planeCs);
        }
        // The origin found above becomes the active plane, and AdjustTopOffset then reads the
        // first part's bounds in this plane.
        workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(planeCs));
        // A fresh system at this plane's origin; only its Z is moved, so X and Y stay where the
        // previous step put the plane.
        planeCs = new CoordinateSystem(new Point(0, 0, 0), new Vector(1000, 0, 0), new Vector(0, 1000, 0));
        AdjustTopOffset(aFirst, aSecond, planeCs);
        workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(planeCs));
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CalculateSpacings
    // PARAMETER LIST: first wall, second part
    //  - calculates the positions of the connections along the joint
    // RETURN VALUE: n/a
    //-----------------------------------------------------------------------------
    public void CalculateSpacings(Beam aFirst, Part aSecond)
    {
        // Lays out the positions along local X in the current plane. It finds the joint extent
        // (jointStartX to jointEndX) and the first part's X range, reduces them to a start X and a
        // span for the chosen locationSystem, splits the span into start gaps, equal intervals and
        // end gaps in _CdblLength, and sums these into the position lists. It also filters the
        // free lists. distStart on CdataPlugin is replaced by an absolute X, so a later call
        // starts from that value instead of the entered distance.
        double dblMinX = 0;
        double dblMaxX = 0;
        double wallMiddleX = 0;
        double jointStartX = 0;
        double jointEndX = 0;
        double jointMiddleX = 0;
        Solid dcssSolid = aFirst.GetSolid();
        Solid dslSolid = aSecond.GetSolid();
        // The first part's X range in this plane; dblMinX and dblMaxX anchor locationSystem 1, 3
        // and 4, and wallMiddleX anchors locationSystem 5.
        dblMinX = dcssSolid.MinimumPoint.X;
        dblMaxX = dcssSolid.MaximumPoint.X;
        wallMiddleX = (dcssSolid.MinimumPoint.X + dcssSolid.MaximumPoint.X) / 2;

        int topOffsetSystem = CdataPlugin.topOffsetSystem;
        // Settings 1, 4 and 7 take the second part's bounding box X range as the joint.
        if (topOffsetSystem == 1 || topOffsetSystem == 4 || topOffsetSystem == 7)
        {
            jointEndX = dslSolid.MaximumPoint.X;
            jointStartX = dslSolid.MinimumPoint.X;
            jointMiddleX = (dslSolid.MinimumPoint.X + dslSolid.MaximumPoint.X) / 2;
        }
        else if (topOffsetSystem == 0 || topOffsetSystem == 3 || topOffsetSystem == 6)
        {
            // Settings 0, 3 and 6 take the X range where lines along X at Z 0 hit the second
            // part's solid. The lines lie 0.26 inside each Y bound and at nine even steps between.
            // Example: Y from 0 to 200 gives lines at 0.26, 20, 40 and so on up to 180, and
            // 199.74. Each line runs 5 beyond the X bounds. When no line hits, both ends stay 0.
            ArrayList crossings = new ArrayList();
            ArrayList allCrossings = new ArrayList();
            double lowestX = double.MaxValue;
            double highestX = double.MinValue;
            double slabMaxY = dslSolid.MaximumPoint.Y;
            double slabMinY = dslSolid.MinimumPoint.Y;
            double slabMinX = dslSolid.MinimumPoint.X;
            double slabMaxX = dslSolid.MaximumPoint.X;
            double sliceStep = (slabMaxY - slabMinY) / 10;
            for (int i = 0; i < 10; i++)
            {
                if (i == 0)
                {
                    crossings = dslSolid.Intersect(new Point(slabMinX - 5, slabMinY + 0.26, 0), new Point(slabMaxX + 5, slabMinY + 0.26, 0));
                }
                else if (i < 9)
                {
                    crossings = dslSolid.Intersect(new Point(slabMinX - 5, slabMinY + i * sliceStep, 0), new Point(slabMaxX + 5, slabMinY + i * sliceStep, 0));
                }
                // The last pass adds two lines: the ninth step and the one 0.26 inside the maximum
                // Y.
                if (i == 9)
                {
                    crossings = dslSolid.Intersect(new Point(slabMinX - 5, slabMinY + i * sliceStep, 0), new Point(slabMaxX + 5, slabMinY + i * sliceStep, 0));
                    allCrossings.AddRange(crossings);
                    crossings = dslSolid.Intersect(new Point(slabMinX - 5, slabMaxY - 0.26, 0), new Point(slabMaxX + 5, slabMaxY - 0.26, 0));
                }
                allCrossings.AddRange(crossings);
                crossings = new ArrayList();
            }
            // The lowest and highest X over all crossings become the joint ends.
            for (int i = 0; i < allCrossings.Count; i++)
            {
                Point crossing = allCrossings[i] as Point;
                if (crossing.X < lowestX)
                {
                    jointStartX = crossing.X;
                    lowestX = crossing.X;
                }
                if (crossing.X > highestX)
                {
                    jointEndX = crossing.X;
                    highestX = crossing.X;
                }
            }
            jointMiddleX = (jointStartX + jointEndX) / 2;
        }
        else if (topOffsetSystem == 2 || topOffsetSystem == 5 || topOffsetSystem == 8)
        {
            // Settings 2, 5 and 8 project the central line's ends onto local X.
            CmlcCentralLine.Select();
            Line xAxis = new Line(new Point(0, 0, 0), new Point(1000, 0, 0));
            Point projectedStart = Projection.PointToLine(CmlcCentralLine.StartPoint, xAxis);
            Point projectedEnd = Projection.PointToLine(CmlcCentralLine.EndPoint, xAxis);
            jointStartX = projectedStart.X;
            jointEndX = projectedEnd.X;
            // The central line may run either way; the extent is kept from low to high X.
            if (jointStartX > jointEndX) Swap<double>(ref jointStartX, ref jointEndX);
            jointMiddleX = (jointStartX + jointEndX) / 2;
        }
        else
        {
            // All other settings take the central line's end X values in their stored order
            // without sorting, so a line that runs toward lower X leaves jointStartX above
            // jointEndX.
            CmlcCentralLine.Select();
            jointStartX = CmlcCentralLine.StartPoint.X;
            jointEndX = CmlcCentralLine.EndPoint.X;
            jointMiddleX = (jointStartX + jointEndX) / 2;
        }

        // Both lengths are absolute values: the first part's X length and the joint's length.
        CdoubleFirstLength = Math.Abs(dblMaxX - dblMinX);
        CdoubleSecondLength = Math.Abs(jointEndX - jointStartX);

        // The parse returns a count and fills CdblGapSplitStart, and the gaps are summed to know
        // how much of the span they take.
        CintNoExtraStart = Input.ParseFloatList(CdataPlugin.extraDistStart, ref CdblGapSplitStart);
        CdoubleExtraStart = 0.0;
        for (int i = 0; i < CdblGapSplitStart.Count; i++) CdoubleExtraStart += CdblGapSplitStart[i];
        if (CintNoExtraStart > Defaults.MaxPositions) CintNoExtraStart = Defaults.MaxPositions;
        // A sum below 0.1 (no gaps entered, or gaps that add up to almost nothing) turns the start
        // gaps off, so they take no entry in _CdblLength.
        if (CdoubleExtraStart < 0.1)
        {
            CdoubleExtraStart = 0.0;
            CintNoExtraStart = 0;
        }
        // The number of intermediate positions is clamped into 0..Defaults.MaxPositions on the
        // shared data, so the interval division never uses a negative count.
        if (CdataPlugin.numberExtraDet < 0)
        {
            CdataPlugin.numberExtraDet = 0;
        }
        else if (CdataPlugin.numberExtraDet > Defaults.MaxPositions)
        {
            CdataPlugin.numberExtraDet = Defaults.MaxPositions;
        }
        CintNoExtraEnd = Input.ParseFloatList(CdataPlugin.extraDistEnd, ref CdblGapSplitEnd);
        CdoubleExtraEnd = 0.0;
        for (int i = 0; i < CdblGapSplitEnd.Count; i++) CdoubleExtraEnd += CdblGapSplitEnd[i];
        if (CintNoExtraEnd > Defaults.MaxPositions) CintNoExtraEnd = Defaults.MaxPositions;
        if (CdoubleExtraEnd < 0.1)
        {
            CdoubleExtraEnd = 0.0;
            CintNoExtraEnd = 0;
        }

        double overlapStart;
        double overlapEnd;
        // locationSystem 0 uses the overlap of the first part's X range with the joint, less
        // distStart and distEnd, and distStart becomes the overlap start plus distStart. Example:
        // wall 0 to 6000, joint 500 to 4000, distStart 100 and distEnd 200 give span 3200 and
        // first position 600.
        if (CdataPlugin.locationSystem == 0)
        {
            if (jointStartX > dblMinX) overlapStart = jointStartX;
            else overlapStart = dblMinX;
            if (jointEndX < dblMaxX) overlapEnd = jointEndX;
            else overlapEnd = dblMaxX;
            // Ranges that do not overlap give an end below the start. Swapping keeps the span
            // positive, so it becomes the gap between the ranges: wall 0 to 1000 and joint 2000 to
            // 3000 give 1000 to 2000.
            if (overlapEnd < overlapStart)
            {
                double temp = overlapEnd;
                overlapEnd = overlapStart;
                overlapStart = temp;
            }
            CdoubleTotalLength = Math.Abs(overlapEnd - overlapStart) - CdataPlugin.distStart - CdataPlugin.distEnd;
            CdataPlugin.distStart = overlapStart + CdataPlugin.distStart;
        }
        else if (CdataPlugin.locationSystem == 1)
        {
            // locationSystem 1 uses the whole first part, starting at its minimum X.
            CdoubleTotalLength = CdoubleFirstLength - CdataPlugin.distStart - CdataPlugin.distEnd;
            CdataPlugin.distStart = CdataPlugin.distStart + dblMinX;
        }
        else if (CdataPlugin.locationSystem == 2)
        {
            // locationSystem 2 uses the joint length, starting at jointStartX.
            CdoubleTotalLength = CdoubleSecondLength - CdataPlugin.distStart - CdataPlugin.distEnd;
            CdataPlugin.distStart = CdataPlugin.distStart + jointStartX;
        }
        else if (CdataPlugin.locationSystem == 3)
        {
            // locationSystem 3 runs from the first part's minimum X to the joint end.
            CdoubleTotalLength = jointEndX - dblMinX - CdataPlugin.distStart - CdataPlugin.distEnd;
            CdataPlugin.distStart = CdataPlugin.distStart + dblMinX;
        }
        else if (CdataPlugin.locationSystem == 4)
        {
            // locationSystem 4 runs from the joint start to the first part's maximum X.
            CdoubleTotalLength = dblMaxX - jointStartX - CdataPlugin.distStart - CdataPlugin.distEnd;
            CdataPlugin.distStart = jointStartX + CdataPlugin.distStart;
        }
        else if (CdataPlugin.locationSystem == 5)
        {
            // locationSystem 5 reads distStart and distEnd as distances on either side of the wall
            // middle, so the span is their sum. Example: middle 3000 with 400 and 600 gives span
            // 1000 starting at 2600.
            CdoubleTotalLength = CdataPlugin.distStart + CdataPlugin.distEnd;
            CdataPlugin.distStart = wallMiddleX - CdataPlugin.distStart;
        }
        else if (CdataPlugin.locationSystem == 6)
        {
            // locationSystem 6 does the same around the joint middle.
            CdoubleTotalLength = CdataPlugin.distStart + CdataPlugin.distEnd;
            CdataPlugin.distStart = jointMiddleX - CdataPlugin.distStart;
        }

        // Any other locationSystem leaves CdoubleTotalLength at its earlier value and distStart
        // unchanged. Example: span 3200, start gaps 300 and no end gaps leave 2900 for intervals.
        CdoubleLengthExtra = CdoubleTotalLength - CdoubleExtraStart - CdoubleExtraEnd;
        // numberExtraDet was clamped above, so the divisor is at least 1. Example: 2900 / (3 + 1)
        // = 725.
        CdoubleInterval = CdoubleLengthExtra / (CdataPlugin.numberExtraDet + 1);
        // _CdblLength holds the first position's absolute X at index 0, followed by successive
        // gaps. Index 1 starts as the whole span and is overwritten below when there are start
        // gaps or intervals.
        CintGapTotal = 2;
        _CdblLength[0] = CdataPlugin.distStart;
        _CdblLength[1] = CdoubleTotalLength;

        // CdblEndList gets the start for leftRight 0 or 1 and the end for leftRight 0 or 2, as
        // the positions below. Any other value leaves it empty.
        if (CdataPlugin.leftRight == 0 || CdataPlugin.leftRight == 1)
        {
            CdblEndList.Add(new Point(_CdblLength[0], 0, 0));
        }
        if (CdataPlugin.leftRight == 0 || CdataPlugin.leftRight == 2)
        {
            CdblEndList.Add(new Point(_CdblLength[0] + _CdblLength[1], 0, 0));
        }

        // Middle of the joint extent, not of the span between the first and last positions.
        CdblInterPoint = new Point((jointStartX + jointEndX) / 2, 0, 0);
        // Start gaps go into index 1 onward, replacing the whole-span entry.
        if (CdoubleExtraStart > 0)
        {
            for (int v = 0; v < CintNoExtraStart; v++)
            {
                _CdblLength[v + 1] = CdblGapSplitStart[v];
            }
            CintGapTotal += CintNoExtraStart;
        }
        // numberExtraDet intermediate positions need numberExtraDet + 1 equal intervals, written
        // right after the start gaps. CintGapTotal - 1 is the first free index because index 1 was
        // counted as the span.
        if (CdataPlugin.numberExtraDet > 0)
        {
            for (int x = 0; x < CdataPlugin.numberExtraDet + 1; x++)
            {
                _CdblLength[CintGapTotal - 1 + x] = CdoubleInterval;
            }
            CintGapTotal += CdataPlugin.numberExtraDet;
        }
        else
        {
            // Without intermediate positions, one interval covers the rest; with no start or end
            // gaps this still equals the whole span at index 1.
            _CdblLength[CintGapTotal - 1] = CdoubleInterval;
        }
        // End gaps follow the last interval.
        if (CdoubleExtraEnd > 0)
        {
            for (int y = 0; y < CintNoExtraEnd; y++)
            {
                _CdblLength[CintGapTotal + y] = CdblGapSplitEnd[y];
            }
            CintGapTotal += CintNoExtraEnd;
        }

        // Running sums give absolute X. Example: start 600, one start gap of 300 and four
        // intervals of 725 give 600, 900, 1625, 2350, 3075 and 3800; the inner list keeps 900 to
        // 3075, all but the first and last.
        double dobleSum = 0;
        for (int i = 0; i < CintGapTotal; i++)
        {
            dobleSum += _CdblLength[i];
            if (i != 0 && i != CintGapTotal - 1)
            {
                CdblInnerList.Add(new Point(dobleSum, 0, 0));
            }
        }
        // leftRight 1 drops the last entry, so CdblPointList stops before the end position.
        if (CdataPlugin.leftRight == 1)
        {
            CintGapTotal--;
        }
        // leftRight 2 folds the first gap into the start, shifts the rest down and drops one
        // entry, so the start position goes. Example above: 900, 1625, 2350, 3075 and 3800.
        if (CdataPlugin.leftRight == 2)
        {
            _CdblLength[0] = _CdblLength[0] + _CdblLength[1];
            for (int i = 1; i < CintGapTotal - 1; i++)
            {
                _CdblLength[i] = _CdblLength[i + 1];
            }
            CintGapTotal--;
        }
        dobleSum = 0;
        for (int i = 0; i < CintGapTotal; i++)
        {
            dobleSum += _CdblLength[i];
            CdblPointList.Add(new Point(dobleSum, 0, 0));
        }
        // Draws the joint extent as a line when interSwitch is 1.
        if (CdataPlugin.interSwitch == 1)
        {
            UI.DrawLine(new Point(jointStartX, 0, 0), new Point(jointEndX, 0, 0));
        }

        List<double> dblDistanceList1 = new List<double>();
        List<double> dblDistanceList2 = new List<double>();
        Input.ParseFloatList(CdataPlugin.distanceList1, ref dblDistanceList1);
        Input.ParseFloatList(CdataPlugin.distanceList2, ref dblDistanceList2);
        // Free distances are absolute local X values, not offsets from distStart. Only values
        // strictly between the joint ends are kept, so a value exactly on an end is dropped.
        for (int i = 0; i < dblDistanceList1.Count; i++)
        {
            double position = dblDistanceList1[i];
            if (jointStartX < position && position < jointEndX)
            {
                CdblFreeList1.Add(new Point(position, 0, 0));
            }
        }
        for (int i = 0; i < dblDistanceList2.Count; i++)
        {
            double position = dblDistanceList2[i];
            if (jointStartX < position && position < jointEndX)
            {
                CdblFreeList2.Add(new Point(position, 0, 0));
            }
        }
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: PlaceJointDetails
    // PARAMETER LIST: first wall, second part
    //  - sets the work plane to the selected joint position
    // RETURN VALUE: n/a
    //-----------------------------------------------------------------------------
    public void PlaceJointDetails(Beam awall, Part aSecond)
    {
        // Moves the work plane to the joint detail point chosen by jointsSecCB and leaves that
        // plane active. A probe line along local Z through the origin crosses planes through the
        // first part's lower and upper bound corners. The chosen crossing, or their midpoint, is
        // pushed by jointDistance against the CalculateLocationDetail type 2 normal. Positions 0,
        // 2 and 4 then project the point onto the wall centre line, 1, 3 and 5 use it as it is,
        // and other values leave the origin at X 0 and Z 0.
        int jointPosition = CdataPlugin.jointsSecCB;
        double jointDistance = CdataPlugin.jointDisVal;

        Vector cvNormal = null;
        // Both directions are taken before the plane changes below, so they are in the plane
        // active on entry.
        CalculateLocationDetail(awall, aSecond, 2, ref cvNormal);
        Vector cvCentreLine = null;
        CalculateLocationDetail(awall, aSecond, 7, ref cvCentreLine);
        awall.Select();
        Solid solid = awall.GetSolid();
        // The larger distance from the origin to either bound corner; it only sets the two points
        // that define the probe line along Z.
        double dMin = Distance.PointToPoint(new Point(0, 0, 0), solid.MinimumPoint);
        double dMax = Distance.PointToPoint(new Point(0, 0, 0), solid.MaximumPoint);
        double dExtent = dMin;
        if (dMin < dMax)
        {
            dExtent = dMax;
        }
        // Line from the origin along the type 7 direction, which runs along the second part.
        Line wallCentreLine = new Line(new Point(0, 0, 0), new Point(cvCentreLine));

        SetPlane cpl_set_plane = new SetPlane(CplCurrentModel);
        CoordinateSystem csFirst = awall.GetCoordinateSystem();
        // The four bound corners are handed to SetPlane between Begin and End with the first
        // part's system before the planes are built from them.
        cpl_set_plane.Begin(csFirst.Origin, csFirst.AxisX, csFirst.AxisY);
        awall.Select();
        solid = awall.GetSolid();
        Point minCorner = solid.MinimumPoint;
        Point maxCorner = solid.MaximumPoint;
        Point minCornerX = solid.MinimumPoint;
        minCornerX.X = minCornerX.X + 100;
        Point maxCornerX = solid.MaximumPoint;
        maxCornerX.X = maxCornerX.X + 100;
        cpl_set_plane.AddPoints(new Point[] { minCorner });
        cpl_set_plane.AddPoints(new Point[] { maxCorner });
        cpl_set_plane.AddPoints(new Point[] { minCornerX });
        cpl_set_plane.AddPoints(new Point[] { maxCornerX });
        cpl_set_plane.End();
        Point minCornerXY = new Point(minCornerX.X, minCornerX.Y + 100, minCornerX.Z);
        Point maxCornerXY = new Point(maxCornerX.X, maxCornerX.Y + 100, maxCornerX.Z);
        Vector vector = new Vector(minCornerX - minCorner);
        Vector vector2 = new Vector(minCornerXY - minCorner);
        Vector vector3 = new Vector(maxCornerX - maxCorner);
        Vector vector4 = new Vector(maxCornerXY - maxCorner);
        GeometricPlane planeMin = new GeometricPlane(minCorner, vector, vector2);
        GeometricPlane planeMax = new GeometricPlane(maxCorner, vector3, vector4);
        // Probe line along local Z through the origin; its crossings with the two bound planes are
        // the candidate heights.
        Line probeLine = new Line(new Point(0, 0, dExtent), new Point(0, 0, -dExtent));
        Point pointLow = Intersection.LineToPlane(probeLine, planeMax);
        Point pointHigh = Intersection.LineToPlane(probeLine, planeMin);
        // After the swap, pointHigh is the higher crossing and pointLow the lower.
        if (pointLow.Z > pointHigh.Z)
        {
            Point temp = new Point(pointHigh);
            pointHigh = new Point(pointLow);
            pointLow = new Point(temp);
        }

        Vector planeAxisX = new Vector(new Point(100, 0, 0) - new Point(0, 0, 0));
        Vector planeAxisY = new Vector(new Point(0, 100, 0) - new Point(0, 0, 0));
        double originX = 0;
        double originZ = 0;
        // The normal from CalculateLocationDetail, 100 long, is rescaled to jointDistance, and
        // subtracting it moves the point against the normal. Example: pointLow Z -200 and normal
        // (0, 0, 50) give origin Z -250 for position 1.
        cvNormal.Normalize(jointDistance);
        GeometricPlane offsetPlane;
        Point centrePoint;
        switch (jointPosition)
        {
            case 0:
                // Positions 0, 2 and 4 put a horizontal plane through the shifted point and use
                // the wall centre line's crossing with it, so the origin stays on that line.
                offsetPlane = new GeometricPlane(new Point(pointLow.X - cvNormal.X, 0, pointLow.Z - cvNormal.Z), planeAxisX, planeAxisY);
                centrePoint = Intersection.LineToPlane(wallCentreLine, offsetPlane);
                originX = centrePoint.X;
                originZ = centrePoint.Z;
                break;
            case 1:
                originX = pointLow.X - cvNormal.X;
                originZ = pointLow.Z - cvNormal.Z;
                break;
            case 2:
                offsetPlane = new GeometricPlane(new Point((pointLow.X + pointHigh.X) / 2 - cvNormal.X, 0, (pointLow.Z + pointHigh.Z) / 2 - cvNormal.Z), planeAxisX, planeAxisY);
                centrePoint = Intersection.LineToPlane(wallCentreLine, offsetPlane);
                originX = centrePoint.X;
                originZ = centrePoint.Z;
                break;
            case 3:
                originX = (pointLow.X + pointHigh.X) / 2 - cvNormal.X;
                originZ = (pointLow.Z + pointHigh.Z) / 2 - cvNormal.Z;
                break;
            case 4:
                offsetPlane = new GeometricPlane(new Point(pointHigh.X - cvNormal.X, 0, pointHigh.Z - cvNormal.Z), planeAxisX, planeAxisY);
                centrePoint = Intersection.LineToPlane(wallCentreLine, offsetPlane);
                originX = centrePoint.X;
                originZ = centrePoint.Z;
                break;
            case 5:
                originX = pointHigh.X - cvNormal.X;
                originZ = pointHigh.Z - cvNormal.Z;
                break;
        }
        // The new plane keeps the current axes and only moves the origin in X and Z.
        TransformationPlane jointPlane = new TransformationPlane(new Point(originX, 0, originZ), new Vector(1000, 0, 0), new Vector(0, 1000, 0));
        CplCurrentModel.GetWorkPlaneHandler().SetCurrentTransformationPlane(jointPlane);
        // When distriSwitch is 1, a black line is drawn from the first to the last layout position
        // in the new plane.
        if (CdataPlugin.distriSwitch != 1)
        {
            return;
        }
        UI.DrawLine(CdblPointList[0], CdblPointList[CdblPointList.Count - 1], UI.black);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: PlaceCcpdDetails
    // PARAMETER LIST: first wall, second part
    //  - creates the custom details on the calculated positions
    // RETURN VALUE: n/a
    //-----------------------------------------------------------------------------
    public void PlaceCcpdDetails(Beam aFirst, Part aSecondPart)
    {
        // Creates the custom details of each row at the positions chosen for that row; rows with
        // an empty name or ccpdConTo 3 are skipped. A row may work in its own SetPlane context at
        // a vertical offset point. Details on the first part (ccpdConTo 0) get a work plane at
        // each position, in the middle of the first part's Y and Z range. Other details stay in
        // the current plane and receive the position's X as an attribute. A marker beam at the
        // current origin, deleted at the end, lets a row read back where that origin lies.
        Beam originMarker = new Beam(new Point(0, 0, 0), new Point(100, 0, 0));
        originMarker.Class = StringLookup.ata(18904);
        originMarker.Profile.ProfileString = StringLookup.ata(18913);
        // Inserted before any plane change, so reselecting it under a row plane gives the old
        // origin in that row's coordinates.
        originMarker.Insert();
        SetPlane setPlane = new SetPlane(CplCurrentModel);

        // Rows run in index order up to Defaults.CcpdRowCount, and each row's settings come from
        // parallel arrays at the same index.
        for (int dloopCounter = 0; dloopCounter < Defaults.CcpdRowCount; dloopCounter++)
        {
            if (CdataPlugin.ccpdName[dloopCounter].Length > 0 && CdataPlugin.ccpdConTo[dloopCounter] != 3)
            {
                // A non-zero ccpdVer opens a SetPlane context at the vertical offset point; it is
                // closed after all of the row's positions.
                if (CdataPlugin.ccpdVer[dloopCounter] != 0)
                {
                    Point verticalPoint = new Point();
                    double dVerRot = CdataPlugin.ccpdCbVerRot[dloopCounter];
                    CalculateLocationOfVertLine(aFirst, aSecondPart, ref verticalPoint, dVerRot, CdataPlugin.ccpdVer[dloopCounter]);
                    setPlane.Begin(verticalPoint, new Vector(1000, 0, 0), new Vector(0, 1000, 0));
                }
                // ccpdConTo 0 attaches to the first part, and any other value that reaches here to
                // the second.
                Part targetPart = CdataPlugin.ccpdConTo[dloopCounter] == 0 ? aFirst : aSecondPart;
                List<Point> rowPositions = new List<Point>();
                // The first part's bounds, read in the plane active for the row, give the Y and Z
                // middle used for first-part planes.
                aFirst.Select();
                Solid wallSolid = aFirst.GetSolid();

                // Position choice: 1 every layout position, 2 the joint middle, 3 the ends, 5 and
                // 6 the free lists, and anything else, 0 and 4 included, the inner positions.
                if (CdataPlugin.ccpdCreatePos[dloopCounter] == 1)
                {
                    for (int i = 0; i < CdblPointList.Count; i++)
                    {
                        rowPositions.Add(new Point(CdblPointList[i].X, 0, 0));
                    }
                }
                else if (CdataPlugin.ccpdCreatePos[dloopCounter] == 2) //middle
                {
                    rowPositions.Add(new Point(CdblInterPoint.X, 0, 0));
                }
                else if (CdataPlugin.ccpdCreatePos[dloopCounter] == 3)
                {
                    for (int i = 0; i < CdblEndList.Count; i++)
                    {
                        rowPositions.Add(new Point(CdblEndList[i].X, 0, 0));
                    }
                }
                else if (CdataPlugin.ccpdCreatePos[dloopCounter] == 5) //from list 1
                {
                    rowPositions.AddRange(CdblFreeList1);
                }
                else if (CdataPlugin.ccpdCreatePos[dloopCounter] == 6) //from list 2
                {
                    rowPositions.AddRange(CdblFreeList2);
                }
                else
                {
                    for (int i = 0; i < CdblInnerList.Count; i++)
                    {
                        rowPositions.Add(new Point(CdblInnerList[i].X, 0, 0));
                    }
                }
                for (int iCurrent = 0; iCurrent < rowPositions.Count; iCurrent++)
                {
                    WorkPlaneHandler workPlaneHandler = CplCurrentModel.GetWorkPlaneHandler();
                    // Saved per position, because ccpdConTo 0 moves the plane for this position
                    // only.
                    TransformationPlane savedPlane = workPlaneHandler.GetCurrentTransformationPlane();
                    if (CdataPlugin.ccpdConTo[dloopCounter] == 0)
                    {
                        //localy oriented
                        workPlaneHandler.SetCurrentTransformationPlane(new TransformationPlane(new Point(rowPositions[iCurrent].X, (wallSolid.MaximumPoint.Y + wallSolid.MinimumPoint.Y) / 2, (wallSolid.MaximumPoint.Z + wallSolid.MinimumPoint.Z) / 2), new Vector(1000, 0, 0), new Vector(0, 1000, 0)));
                    }

                    // ccpdOrientation picks the up vector along one local axis: 1 and 2 give +Z
                    // and -Z, 3 and 4 give -X and +X, 5 and 6 give +Y and -Y; 0 and other values
                    // keep +Y.
                    Vector upVector = new Vector(0, 1000, 0);
                    if (CdataPlugin.ccpdOrientation[dloopCounter] == 4) upVector = new Vector(1000, 0, 0);
                    else if (CdataPlugin.ccpdOrientation[dloopCounter] == 3) upVector = new Vector(-1000, 0, 0);
                    else if (CdataPlugin.ccpdOrientation[dloopCounter] == 5) upVector = new Vector(0, 1000, 0);
                    else if (CdataPlugin.ccpdOrientation[dloopCounter] == 6) upVector = new Vector(0, -1000, 0);
                    else if (CdataPlugin.ccpdOrientation[dloopCounter] == 1) upVector = new Vector(0, 0, 1000);
                    else if (CdataPlugin.ccpdOrientation[dloopCounter] == 2) upVector = new Vector(0, 0, -1000);

                    // A matching name sends the row through PlaceComponent as a component, not as
                    // a detail.
                    if (CdataPlugin.ccpdName[dloopCounter] == StringLookup.ata(19046))
                    {
                        // On this path ccpdHOffset and ccpdCbVerRot become the X and Y of the
                        // component's single polygon point; see PlaceComponent.
                        PlaceComponent(CdataPlugin.ccpdFile[dloopCounter], CdataPlugin.ccpdHOffset[dloopCounter], targetPart, CdataPlugin.ccpdCbVerRot[dloopCounter], CdataPlugin.ccpdName[dloopCounter]);
                    }
                    else
                    {
                        Detail detail = new Detail();
                        detail.Name = CdataPlugin.ccpdName[dloopCounter];
                        // Number -1 leaves the name to identify the detail.
                        detail.Number = -1;
                        detail.LoadAttributesFromFile(CdataPlugin.ccpdFile[dloopCounter]);
                        detail.PositionType = PositionTypeEnum.MIDDLE_PLANE;
                        detail.UpVector = upVector;
                        detail.AutoDirectionType = AutoDirectionTypeEnum.AUTODIR_NA;
                        detail.SetPrimaryObject(targetPart);
                        // Reference point at the plane origin, which for ccpdConTo 0 is the
                        // position itself.
                        detail.SetReferencePoint(new Point(0, 0, 0));
                        aSecondPart.Select();
                        Solid secondSolid = aSecondPart.GetSolid();
                        double dDistanceTemp = 0;
                        // Distance from the second part's Y bounds less ccpdHOffset: position 0
                        // uses the minimum, 1 the middle and others the maximum. Example: Y from
                        // -100 to 100, position 1 and offset 20 give -20.
                        if (CdataPlugin.ccpdPos[dloopCounter] == 0)
                        {
                            dDistanceTemp = secondSolid.MinimumPoint.Y - CdataPlugin.ccpdHOffset[dloopCounter];
                        }
                        else if (CdataPlugin.ccpdPos[dloopCounter] == 1)
                        {
                            dDistanceTemp = (secondSolid.MaximumPoint.Y + secondSolid.MinimumPoint.Y) / 2 - CdataPlugin.ccpdHOffset[dloopCounter];
                        }
                        else
                        {
                            dDistanceTemp = secondSolid.MaximumPoint.Y - CdataPlugin.ccpdHOffset[dloopCounter];
                        }
                        // For the second part the plane was not moved, so the position's own Y and
                        // X are sent. For the first part the Y distance and the origin offset read
                        // from the marker are sent instead.
                        if (CdataPlugin.ccpdConTo[dloopCounter] == 1)
                        {
                            detail.SetAttribute(StringLookup.ata(19016), rowPositions[iCurrent].Y);
                        }
                        else
                        {
                            detail.SetAttribute(StringLookup.ata(19016), dDistanceTemp);
                        }
                        if (CdataPlugin.ccpdConTo[dloopCounter] == 1)
                        {
                            detail.SetAttribute(StringLookup.ata(19000), rowPositions[iCurrent].X);
                        }
                        else
                        {
                            // Reselected so that its start Z is read in the row plane now active.
                            originMarker.Select();
                            detail.SetAttribute(StringLookup.ata(19000), originMarker.StartPoint.Z);
                        }
                        // A failed insert only shows a prompt, and the loop goes on with the next
                        // position.
                        if (!detail.Insert())
                        {
                            Operation.DisplayPrompt(cdgLoc.GetText(StringLookup.ata(18990)) + detail.Name);
                        }
                    }
                    // Restores the plane only when this position moved it.
                    if (CdataPlugin.ccpdConTo[dloopCounter] == 0)
                    {
                        workPlaneHandler.SetCurrentTransformationPlane(savedPlane);
                    }
                }
                // Closes the SetPlane context opened for this row.
                if (CdataPlugin.ccpdVer[dloopCounter] != 0)
                {
                    setPlane.End();
                }
            }
        }
        // Deletes the marker once all rows are placed.
        originMarker.Delete();
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: PlaceComponent
    //  - inserts a component with a polygon input
    //-----------------------------------------------------------------------------
    private void PlaceComponent(string path, double dist, Part aPart, double rotation, string name)
    {
        // Inserts a component whose input is the part plus a one-point polygon; the point's X is
        // dist, its Y is rotation and its Z is 0. The component number comes from the catalog by
        // name, -1 when no entry matches. A failed insert shows a message box with a looked-up
        // text.
        List<ComponentItem> catalogComponents = GetCatalogComponents();
        ComponentInput input = new ComponentInput();
        Point polygonPoint = new Point(dist, rotation);
        Polygon polygon = new Polygon();
        polygon.Points.Add(polygonPoint);
        input.AddInputObject(aPart);
        input.AddInputPolygon(polygon);
        Component component = new Component(input);
        component.Name = name;
        component.Number = GetComponentNumber(catalogComponents, name);
        component.LoadAttributesFromFile(path);
        if (component.Insert())
            return;

        System.Windows.Forms.MessageBox.Show(StringLookup.ata(18945));
    }

    /// <summary>
    /// Linear search in which the first catalog item whose name matches exactly wins; it returns -1
    /// when nothing matches or the list is empty.
    /// </summary>
    private int GetComponentNumber(List<ComponentItem> catalogItems, string name)
    {
        int result = -1;

        foreach (ComponentItem item in catalogItems)
        {
            if (item.Name == name)
            {
                result = item.Number;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads every component item of the catalog into a list sized from the enumerator. Null items
    /// are skipped, and an item whose read throws is dropped without a message, so one bad entry
    /// does not end the scan.
    /// </summary>
    private List<ComponentItem> GetCatalogComponents()
    {
        CatalogHandler catalog = new CatalogHandler();
        ComponentItemEnumerator items = catalog.GetComponentItems();
        List<ComponentItem> components = new List<ComponentItem>(items.GetSize());
        while (items.MoveNext())
        {
            try
            {
                if (items.Current != null)
                {
                    components.Add(items.Current);
                }
            }
            catch
            {
            }
        }

        return components;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CalculateLocationOfVertLine
    // PARAMETER LIST: first wall, second part, result point, offset, vertical position
    //-----------------------------------------------------------------------------
    private void CalculateLocationOfVertLine(Beam aFirst, Part aSecond, ref Point aPoint, double aOffset, int aVertical)
    {
        // Finds the point where a row's SetPlane context starts, on the probe line along local Z
        // through the current origin. As in PlaceJointDetails, the probe crosses planes through
        // the first part's lower and upper bound corners. The type 2 normal, rescaled to aOffset,
        // is then added to the lower crossing (vertical 1), or subtracted from the midpoint (2) or
        // from the upper crossing (3). Any other value leaves aPoint as given.
        SetPlane cplSetPlane = new SetPlane(CplCurrentModel);
        aFirst.Select();
        Solid solid = aFirst.GetSolid();
        double dMin = Distance.PointToPoint(new Point(0, 0, 0), solid.MinimumPoint);
        double dMax = Distance.PointToPoint(new Point(0, 0, 0), solid.MaximumPoint);
        double dExtent = dMin;
        if (dMin < dMax)
        {
            dExtent = dMax;
        }
        Vector cvNormal = null;
        CalculateLocationDetail(aFirst, aSecond, 2, ref cvNormal);
        CoordinateSystem csFirst = aFirst.GetCoordinateSystem();
        cplSetPlane.Begin(csFirst.Origin, csFirst.AxisX, csFirst.AxisY);
        aFirst.Select();
        solid = aFirst.GetSolid();
        Point minCorner = solid.MinimumPoint;
        Point maxCorner = solid.MaximumPoint;
        Point minCornerX = solid.MinimumPoint;
        minCornerX.X = minCornerX.X + 100;
        Point maxCornerX = solid.MaximumPoint;
        maxCornerX.X = maxCornerX.X + 100;
        cplSetPlane.AddPoints(new Point[] { minCorner });
        cplSetPlane.AddPoints(new Point[] { maxCorner });
        cplSetPlane.AddPoints(new Point[] { minCornerX });
        cplSetPlane.AddPoints(new Point[] { maxCornerX });
        cplSetPlane.End();
        Point minCornerXY = new Point(minCornerX.X, minCornerX.Y + 100, minCornerX.Z);
        Point maxCornerXY = new Point(maxCornerX.X, maxCornerX.Y + 100, maxCornerX.Z);
        GeometricPlane planeMin = new GeometricPlane(minCorner, new Vector(minCornerX - minCorner), new Vector(minCornerXY - minCorner));
        GeometricPlane planeMax = new GeometricPlane(maxCorner, new Vector(maxCornerX - maxCorner), new Vector(maxCornerXY - maxCorner));
        Line probeLine = new Line(new Point(0, 0, dExtent), new Point(0, 0, -dExtent));
        Point pointLow = Intersection.LineToPlane(probeLine, planeMax);
        Point pointHigh = Intersection.LineToPlane(probeLine, planeMin);
        // After the swap, pointHigh is the higher crossing and pointLow the lower. Vertical 1
        // offsets from the lower one, 3 from the higher one.
        if (pointLow.Z > pointHigh.Z)
        {
            Point ptemp = new Point(pointHigh);
            pointHigh = new Point(pointLow);
            pointLow = new Point(ptemp);
        }
        // Example: crossings at Z -200 and 0, offset 50 and normal (0, 0, 50) give Z -150 for
        // vertical 1, -150 for 2 and -50 for 3.
        cvNormal.Normalize(aOffset);
        if (aVertical == 1)
        {
            aPoint.X = pointLow.X + cvNormal.X;
            aPoint.Y = pointLow.Y + cvNormal.Y;
            aPoint.Z = pointLow.Z + cvNormal.Z;
            return;
        }
        if (aVertical == 2)
        {
            aPoint.X = (pointLow.X + pointHigh.X) / 2 - cvNormal.X;
            aPoint.Y = (pointLow.Y + pointHigh.Y) / 2 - cvNormal.Y;
            aPoint.Z = (pointLow.Z + pointHigh.Z) / 2 - cvNormal.Z;
            return;
        }
        if (aVertical == 3)
        {
            aPoint.X = pointHigh.X - cvNormal.X;
            aPoint.Y = pointHigh.Y - cvNormal.Y;
            aPoint.Z = pointHigh.Z - cvNormal.Z;
        }
    }

    /// <summary>
    /// Removes from the assembly of <paramref name="aPart"/> the sub-assemblies
    /// whose main part is <paramref name="aMainPart"/>.
    /// </summary>
    private void RemoveSubAssemblies(Part aPart, Part aMainPart)
    {
        // Sub-assemblies are matched by model identifier. Modify is called once after the loop,
        // also when nothing was removed.
        Assembly assembly = aPart.GetAssembly();
        ArrayList subassemblylist = assembly.GetSubAssemblies();

        for (int i = 0; i < subassemblylist.Count; i++)
        {
            Assembly aTempAssembly = subassemblylist[i] as Assembly;
            ModelObject moTempMain = aTempAssembly.GetMainPart();

            if (moTempMain.Identifier.ID == aMainPart.Identifier.ID)
            {
                assembly.Remove(aTempAssembly);
            }
        }

        // Save assembly
        assembly.Modify();
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: ConnectComponentAssemblies
    //  - separates the assemblies of the parts created by different components
    //-----------------------------------------------------------------------------
    private void ConnectComponentAssemblies(List<Component> aComponents)
    {
        // Visits every ordered pair of different components and, for each part of the first and
        // each part of the second, removes sub-assemblies headed by the other part, in both
        // directions. Each unordered pair is handled twice, so n components give n(n - 1) passes,
        // each enumerating both child lists again. Children that are not parts are ignored.
        for (int first = 0; first < aComponents.Count; first++)
        {
            for (int second = 0; second < aComponents.Count; second++)
            {
                if (first == second)
                {
                    continue;
                }
                ModelObjectEnumerator children = aComponents[first].GetChildren();
                // Reset puts the enumerator before the first child, so MoveNext starts from the
                // beginning.
                children.Reset();
                ArrayList firstParts = new ArrayList();
                while (children.MoveNext())
                {
                    Part part = children.Current as Part;
                    if (part != null)
                    {
                        firstParts.Add(part);
                    }
                }
                children = aComponents[second].GetChildren();
                children.Reset();
                ArrayList secondParts = new ArrayList();
                while (children.MoveNext())
                {
                    Part part = children.Current as Part;
                    if (part != null)
                    {
                        secondParts.Add(part);
                    }
                }
                for (int i = 0; i < firstParts.Count; i++)
                {
                    for (int n = 0; n < secondParts.Count; n++)
                    {
                        RemoveSubAssemblies(firstParts[i] as Part, secondParts[n] as Part);
                        RemoveSubAssemblies(secondParts[n] as Part, firstParts[i] as Part);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Average of two points, component by component, as a new point; neither input changes.
    /// </summary>
    private Point CalculateMiddlePoint(Point aStart, Point aEnd)
    {
        Point middle = new Point();
        middle.X = (aStart.X + aEnd.X) / 2;
        middle.Y = (aStart.Y + aEnd.Y) / 2;
        middle.Z = (aStart.Z + aEnd.Z) / 2;
        return middle;
    }

    /// <summary>
    /// Exchanges the two arguments; used to order vertex indexes and X extents.
    /// </summary>
    private void Swap<T>(ref T aFirst, ref T aSecond)
    {
        T temp = aFirst;
        aFirst = aSecond;
        aSecond = temp;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CalculateLocationDetail
    // PARAMETER LIST: first wall, second part, direction type, result vector
    //  - calculates the requested direction in the current work plane
    //-----------------------------------------------------------------------------
    private void CalculateLocationDetail(Beam aFirst, Part aSecond, int aType, ref Vector aResult)
    {
        // Returns in aResult a 100-long direction of the kind set by aType, in the current work
        // plane. Types 0 and 1 follow the first part's X axis, 2 and 3 its normal, 4 to 7 the
        // second part's edge direction, and 8 and 9 plus and minus Y; other values give +Y. Every
        // sign change touches only X and Z, never Y. CsecondMarker and CmlcCentralLine must exist.
        bool isFlipped = IsPartFlipped(aSecond);
        CmlcCentralLine.Select();
        CsecondMarker.Select();
        Point secondReference = CsecondMarker.StartPoint;
        Vector direction = null;
        Point edgeStart;
        Point edgeEnd;
        // Edge direction: for a contour plate its longest contour edge, the closing edge included
        // and ties keeping the first; otherwise the part's X axis.
        if (aSecond is ContourPlate)
        {
            ContourPlate cPl = aSecond as ContourPlate;
            int iStart = 0;
            double dMaxLength = 0.0;
            for (int i = 0; i < cPl.Contour.ContourPoints.Count; i++)
            {
                double dLengthTemp = Distance.PointToPoint(cPl.Contour.ContourPoints[i] as Point, cPl.Contour.ContourPoints[(i + 1) % cPl.Contour.ContourPoints.Count] as Point);
                if (Compare.GT(dLengthTemp, dMaxLength))
                {
                    dMaxLength = dLengthTemp;
                    iStart = i;
                }
            }
            edgeStart = cPl.Contour.ContourPoints[iStart] as Point;
            edgeEnd = cPl.Contour.ContourPoints[(iStart + 1) % cPl.Contour.ContourPoints.Count] as Point;
        }
        else
        {
            CoordinateSystem csSecond = aSecond.GetCoordinateSystem();
            edgeStart = csSecond.Origin;
            edgeEnd = csSecond.Origin + csSecond.AxisX;
        }
        // Both candidate directions along the second part's edge are 500 long. The one whose tip
        // is farther from CsecondMarker's start (a point inside the second part) is used, so that
        // type 7 runs into the second part across the joint.
        Vector backward = new Vector(edgeStart - edgeEnd);
        Vector forward = new Vector(edgeEnd - edgeStart);
        backward.Normalize(500);
        forward.Normalize(500);
        // Vectors passed as points act as tip positions relative to the origin.
        if (Distance.PointToPoint(backward, secondReference) > Distance.PointToPoint(forward, secondReference))
            direction = new Vector(backward);
        else
            direction = new Vector(forward);
        // This sign change depends on IsPartFlipped in the current plane, so the same part can
        // give opposite directions under different planes.
        if (!isFlipped)
        {
            direction.X *= -1;
            direction.Z *= -1;
        }
        aFirst.Select();
        CoordinateSystem csFirst = aFirst.GetCoordinateSystem();

        // Type 1 is the first part's X axis, negated in X and Z when flipped; type 0 is its
        // opposite, negated when not flipped.
        if (aType == 1)
        {
            aResult = new Vector(csFirst.AxisX);
            if (isFlipped)
            {
                aResult.X *= -1;
                aResult.Z *= -1;
            }
        }
        else if (aType == 0)
        {
            aResult = new Vector(csFirst.AxisX);
            if (!isFlipped)
            {
                aResult.X *= -1;
                aResult.Z *= -1;
            }
        }
        else if (aType == 3)
        {
            // Type 3 is the first part's normal (AxisX cross AxisY), turned so its Z is not
            // positive; type 2 below turns it so its Z is not negative.
            aResult = new Vector(Vector.Cross(csFirst.AxisX, csFirst.AxisY));
            if (aResult.Z > 0)
            {
                aResult.X *= -1;
                aResult.Z *= -1;
            }
        }
        else if (aType == 2)
        {
            aResult = new Vector(Vector.Cross(csFirst.AxisX, csFirst.AxisY));
            if (aResult.Z < 0)
            {
                aResult.X *= -1;
                aResult.Z *= -1;
            }
        }
        else if (aType == 5)
        {
            // Type 5: when the edge direction has no crossing with the horizontal plane through
            // the origin, so that it lies parallel to it, it is first turned a quarter about Y to
            // (-z, y, x) and made to point up. The swap that follows turns it a further quarter.
            // Example: (500, 0, 0) becomes (0, 0, 500), then (-500, 0, 0), returned as (-100, 0,
            // 0).
            Line directionLine = new Line(new Point(0, 0, 0), direction);
            GeometricPlane horizontalPlane = new GeometricPlane(new Point(0, 0, 0), new Vector(100, 0, 0), new Vector(0, 100, 0));
            Point crossing = Intersection.LineToPlane(directionLine, horizontalPlane);
            if (crossing == null)
            {
                direction = new Vector(-direction.Z, direction.Y, direction.X);
                Vector check = new Vector(direction);
                check.Normalize(500);
                if (check.Z < 0)
                {
                    direction.Z *= -1;
                    direction.X *= -1;
                }
            }
            double temp = direction.Z;
            direction.Z = direction.X;
            direction.X = -temp;
            aResult = new Vector(direction.X, direction.Y, direction.Z);
        }
        else if (aType == 4)
        {
            // Type 4 is type 5 negated in X and Z; the same example returns (100, 0, 0).
            Line directionLine = new Line(new Point(0, 0, 0), direction);
            GeometricPlane horizontalPlane = new GeometricPlane(new Point(0, 0, 0), new Vector(100, 0, 0), new Vector(0, 100, 0));
            Point crossing = Intersection.LineToPlane(directionLine, horizontalPlane);
            if (crossing == null)
            {
                direction = new Vector(-direction.Z, direction.Y, direction.X);
                Vector check = new Vector(direction);
                check.Normalize(500);
                if (check.Z < 0)
                {
                    direction.Z *= -1;
                    direction.X *= -1;
                }
            }
            double temp = direction.Z;
            direction.Z = direction.X;
            direction.X = -temp;
            direction.X *= -1;
            direction.Z *= -1;
            aResult = new Vector(direction.X, direction.Y, direction.Z);
        }
        else if (aType == 7)
        {
            // Type 7 is the edge direction after the same check, negated in X and Z with no
            // quarter turn. Example: (500, 0, 0) becomes (0, 0, 500) and returns (0, 0, -100).
            // PlaceJointDetails and CreateCutPlate use it.
            Line directionLine = new Line(new Point(0, 0, 0), direction);
            GeometricPlane horizontalPlane = new GeometricPlane(new Point(0, 0, 0), new Vector(100, 0, 0), new Vector(0, 100, 0));
            Point crossing = Intersection.LineToPlane(directionLine, horizontalPlane);
            if (crossing == null)
            {
                direction = new Vector(-direction.Z, direction.Y, direction.X);
                Vector check = new Vector(direction);
                check.Normalize(500);
                if (check.Z < 0)
                {
                    direction.Z *= -1;
                    direction.X *= -1;
                }
            }
            direction.X *= -1;
            direction.Z *= -1;
            aResult = new Vector(direction.X, direction.Y, direction.Z);
        }
        else if (aType == 6)
        {
            // Type 6 is the checked edge direction unchanged; (500, 0, 0) returns (0, 0, 100).
            Line directionLine = new Line(new Point(0, 0, 0), direction);
            GeometricPlane horizontalPlane = new GeometricPlane(new Point(0, 0, 0), new Vector(100, 0, 0), new Vector(0, 100, 0));
            Point crossing = Intersection.LineToPlane(directionLine, horizontalPlane);
            if (crossing == null)
            {
                direction = new Vector(-direction.Z, direction.Y, direction.X);
                Vector check = new Vector(direction);
                check.Normalize(500);
                if (check.Z < 0)
                {
                    direction.Z *= -1;
                    direction.X *= -1;
                }
            }
            aResult = new Vector(direction.X, direction.Y, direction.Z);
        }
        else if (aType == 8)
        {
            // Type 8 is +Y and type 9 -Y.
            aResult = new Vector(0, 1000, 0);
        }
        else if (aType == 9)
        {
            aResult = new Vector(0, -1000, 0);
        }
        else
        {
            aResult = new Vector(0, 1000, 0);
        }
        // Every type ends 100 long, and callers rescale it with Normalize to the distance they
        // need.
        aResult.Normalize(100);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: PlaceBeamConnections
    // PARAMETER LIST: first wall, second part
    //  - creates the custom parts and welds them to the walls
    //-----------------------------------------------------------------------------
    public void PlaceBeamConnections(Beam aFirst, Part aSecondPart)
    {
        // Inserts the components of each row at that row's positions, each with the position and
        // the position plus the row's direction as input points. Each inserted component is kept
        // with its connection type and target part. Afterwards the assemblies of all these
        // components are separated from each other, and each component's first child is connected
        // to its target with the first weld from the settings. Rows with an empty name or
        // ccppCreatePos 0 are skipped.
        List<Component> dcomponents = new List<Component>();
        List<int> connectionTypes = new List<int>();
        List<Beam> targetParts = new List<Beam>();
        Point secondMin = aSecondPart.GetSolid().MinimumPoint;
        Point secondMax = aSecondPart.GetSolid().MaximumPoint;
        // Two points 5000 below the second part's minimum Z and 5000 above its maximum Z, at its
        // minimum X and Y; the line between them probes the first part when a row's offset is to
        // be measured.
        Point dcpointBelow = new Point(secondMin.X, secondMin.Y, secondMin.Z - 5000);
        Point dcpointAbove = new Point(secondMin.X, secondMin.Y, secondMax.Z + 5000);
        SetPlane setpln = new SetPlane(CplCurrentModel);

        // Rows run in index order up to Defaults.CcppRowCount, and each row's settings come from
        // parallel arrays at the same index.
        for (int dloopCounter = 0; dloopCounter < Defaults.CcppRowCount; dloopCounter++)
        {
            if (CdataPlugin.ccppName[dloopCounter].Length > 0 && CdataPlugin.ccppCreatePos[dloopCounter] != 0)
            {
                if (CdataPlugin.ccppVer[dloopCounter] != 0)
                {
                    Point verticalPoint = new Point();
                    double dVerRot = CdataPlugin.ccppCbVerRot[dloopCounter];
                    // int.MinValue in ccppCbVerRot means the offset is measured from the first
                    // part's crossings with the probe line: for vertical 1 the distance between
                    // the last two crossings, for 2 the negated Z of the second to last, for 3 the
                    // distance from the first to the second to last.
                    if (Compare.EQ(dVerRot, int.MinValue))
                    {
                        ArrayList dcInter = aFirst.GetSolid().Intersect(dcpointAbove, dcpointBelow);
                        if (dcInter.Count > 1)
                        {
                            if (CdataPlugin.ccppVer[dloopCounter] == 1)
                            {
                                dVerRot = Distance.PointToPoint(dcInter[dcInter.Count - 1] as Point, dcInter[dcInter.Count - 2] as Point);
                            }
                            else if (CdataPlugin.ccppVer[dloopCounter] == 2)
                            {
                                dVerRot = 0 - (dcInter[dcInter.Count - 2] as Point).Z;
                            }
                            else if (CdataPlugin.ccppVer[dloopCounter] == 3)
                            {
                                dVerRot = Distance.PointToPoint(dcInter[0] as Point, dcInter[dcInter.Count - 2] as Point);
                            }
                        }
                        else
                        {
                            // With fewer than two crossings, 0 is stored back into the settings
                            // and used.
                            CdataPlugin.ccppCbVerRot[dloopCounter] = 0;
                            dVerRot = CdataPlugin.ccppCbVerRot[dloopCounter];
                        }
                    }
                    CalculateLocationOfVertLine(aFirst, aSecondPart, ref verticalPoint, dVerRot, CdataPlugin.ccppVer[dloopCounter]);
                    setpln.Begin(verticalPoint, new Vector(1000, 0, 0), new Vector(0, 1000, 0));
                }
                // ccppConTo 0 targets the first part; any other value targets the second part,
                // cast to Beam.
                Beam targetPart = CdataPlugin.ccppConTo[dloopCounter] == 0 ? aFirst : aSecondPart as Beam;
                List<Point> rowPositions = new List<Point>();
                Solid secondSolid = aSecondPart.GetSolid();
                double dDistanceTemp = 0;
                if (CdataPlugin.ccppPos[dloopCounter] == 0)
                {
                    dDistanceTemp = secondSolid.MinimumPoint.Y - CdataPlugin.ccppHOffset[dloopCounter];
                }
                else if (CdataPlugin.ccppPos[dloopCounter] == 1)
                {
                    dDistanceTemp = (secondSolid.MaximumPoint.Y + secondSolid.MinimumPoint.Y) / 2 - CdataPlugin.ccppHOffset[dloopCounter];
                }
                else
                {
                    dDistanceTemp = secondSolid.MaximumPoint.Y - CdataPlugin.ccppHOffset[dloopCounter];
                }
                Vector cvDirection = null;
                // ccppDirection is passed straight through as the CalculateLocationDetail type, so
                // its values follow that method's numbering.
                CalculateLocationDetail(aFirst, aSecondPart, CdataPlugin.ccppDirection[dloopCounter], ref cvDirection);

                // Same position choice as PlaceCcpdDetails, but each position carries
                // dDistanceTemp as Y; free-list positions are taken as parsed, with Y 0.
                if (CdataPlugin.ccppCreatePos[dloopCounter] == 1)
                {
                    for (int i = 0; i < CdblPointList.Count; i++)
                    {
                        rowPositions.Add(new Point(CdblPointList[i].X, dDistanceTemp, 0));
                    }
                }
                else if (CdataPlugin.ccppCreatePos[dloopCounter] == 2) //middle
                {
                    rowPositions.Add(new Point(CdblInterPoint.X, dDistanceTemp, 0));
                }
                else if (CdataPlugin.ccppCreatePos[dloopCounter] == 3)
                {
                    for (int i = 0; i < CdblEndList.Count; i++)
                    {
                        rowPositions.Add(new Point(CdblEndList[i].X, dDistanceTemp, 0));
                    }
                }
                else if (CdataPlugin.ccppCreatePos[dloopCounter] == 5) //from list 1
                {
                    rowPositions.AddRange(CdblFreeList1);
                }
                else if (CdataPlugin.ccppCreatePos[dloopCounter] == 6) //from list 2
                {
                    rowPositions.AddRange(CdblFreeList2);
                }
                else
                {
                    for (int i = 0; i < CdblInnerList.Count; i++)
                    {
                        rowPositions.Add(new Point(CdblInnerList[i].X, dDistanceTemp, 0));
                    }
                }
                for (int iCurrent = 0; iCurrent < rowPositions.Count; iCurrent++)
                {
                    // The two input points set the component's direction: the position and a point
                    // 100 further along cvDirection.
                    ComponentInput input = new ComponentInput();
                    input.AddOneInputPosition(rowPositions[iCurrent]);
                    input.AddOneInputPosition(rowPositions[iCurrent] + cvDirection);
                    Component component = new Component();
                    component.Name = CdataPlugin.ccppName[dloopCounter];
                    // Number -1 leaves the name to identify the component.
                    component.Number = -1;
                    component.LoadAttributesFromFile(CdataPlugin.ccppFile[dloopCounter]);
                    // This looked-up attribute is set to 0 after the file load, overriding the
                    // value the file held.
                    component.SetAttribute(StringLookup.ata(19168), 0);
                    // Rotation settings 0 to 3 map to 0, 90, 180 and 270 degrees; other values
                    // keep the file's value for that attribute.
                    if (CdataPlugin.ccppRotation[dloopCounter] == 0)
                    {
                        component.SetAttribute(StringLookup.ata(19161), 0.0);
                    }
                    else if (CdataPlugin.ccppRotation[dloopCounter] == 1)
                    {
                        component.SetAttribute(StringLookup.ata(19161), 90.0);
                    }
                    else if (CdataPlugin.ccppRotation[dloopCounter] == 2)
                    {
                        component.SetAttribute(StringLookup.ata(19161), 180.0);
                    }
                    else if (CdataPlugin.ccppRotation[dloopCounter] == 3)
                    {
                        component.SetAttribute(StringLookup.ata(19161), 270.0);
                    }
                    component.SetComponentInput(input);
                    if (!component.Insert())
                    {
                        Operation.DisplayPrompt(cdgLoc.GetText(StringLookup.ata(19147)) + component.Name);
                    }
                    else
                    {
                        // Only inserted components enter the three parallel lists, which share one
                        // index for component, connection type and target.
                        dcomponents.Add(component);
                        connectionTypes.Add(CdataPlugin.ccppConnection[dloopCounter]);
                        targetParts.Add(targetPart);
                    }
                }
                if (CdataPlugin.ccppVer[dloopCounter] != 0)
                {
                    setpln.End();
                }
            }
        }
        // Assemblies are separated over the components of all rows together, before any welding.
        ConnectComponentAssemblies(dcomponents);

        List<pelnovel.Connection.weldStructureData> weldStructures = CdataPlugin.GetWeldStructureList();
        List<Weld> weldList = pelnovel.Connection.GetWeldList(ref weldStructures);
        Weld weld = new Weld();
        // The first weld from the settings is used for every connection; when there is none, a new
        // default Weld is passed.
        if (weldList.Count > 0)
        {
            weld = weldList[0];
        }
        for (int i = 0; i < dcomponents.Count; i++)
        {
            ModelObjectEnumerator children = dcomponents[i].GetChildren();
            while (children.MoveNext())
            {
                // Only the first child of each component is connected, since the break ends the
                // loop after it. The stored int is cast to the library's connection type.
                pelnovel.Connection.ConnectPartToPart(targetParts[i], children.Current, (pelnovel.Constants.ConnectionType)connectionTypes[i], weld);
                break;
            }
        }
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: PlaceSeams
    // PARAMETER LIST: first wall, second part
    //  - creates the seams on the calculated positions
    //-----------------------------------------------------------------------------
    public void PlaceSeams(Beam aFirst, Part aSecondPart)
    {
        // Inserts the seams of each row at its positions, between the first part (primary) and the
        // second part (secondary), with input points running from the position along the row's
        // direction. Row filtering, the vertical offset context and the position choice follow
        // PlaceBeamConnections, without the measured offset.
        SetPlane setpln = new SetPlane(CplCurrentModel);
        for (int dloopCounter = 0; dloopCounter < Defaults.CcpsRowCount; dloopCounter++)
        {
            if (!(CdataPlugin.ccpsName[dloopCounter].Length > 0 && CdataPlugin.ccpsCreatePos[dloopCounter] != 0))
            {
                continue;
            }
            if (CdataPlugin.ccpsVer[dloopCounter] != 0)
            {
                Point verticalPoint = new Point();
                double dVerRot = CdataPlugin.ccpsCbVerRot[dloopCounter];
                CalculateLocationOfVertLine(aFirst, aSecondPart, ref verticalPoint, dVerRot, CdataPlugin.ccpsVer[dloopCounter]);
                setpln.Begin(verticalPoint, new Vector(1000, 0, 0), new Vector(0, 1000, 0));
            }
            List<Point> dcpointccpsList = new List<Point>();
            Solid secondSolid = aSecondPart.GetSolid();
            double dDistanceTemp = 0;
            if (CdataPlugin.ccpsPos[dloopCounter] == 0)
            {
                dDistanceTemp = secondSolid.MinimumPoint.Y - CdataPlugin.ccpsHOffset[dloopCounter];
            }
            else if (CdataPlugin.ccpsPos[dloopCounter] == 1)
            {
                dDistanceTemp = (secondSolid.MaximumPoint.Y + secondSolid.MinimumPoint.Y) / 2 - CdataPlugin.ccpsHOffset[dloopCounter];
            }
            else
            {
                dDistanceTemp = secondSolid.MaximumPoint.Y - CdataPlugin.ccpsHOffset[dloopCounter];
            }
            Vector cvDirection = null;
            CalculateLocationDetail(aFirst, aSecondPart, CdataPlugin.ccpsDirection[dloopCounter], ref cvDirection);

            if (CdataPlugin.ccpsCreatePos[dloopCounter] == 1)
            {
                for (int i = 0; i < CdblPointList.Count; i++) dcpointccpsList.Add(new Point(CdblPointList[i].X, dDistanceTemp, 0));
            }
            else if (CdataPlugin.ccpsCreatePos[dloopCounter] == 2) //middle
            {
                dcpointccpsList.Add(new Point(CdblInterPoint.X, dDistanceTemp, 0));
            }
            else if (CdataPlugin.ccpsCreatePos[dloopCounter] == 3)
            {
                for (int i = 0; i < CdblEndList.Count; i++) dcpointccpsList.Add(new Point(CdblEndList[i].X, dDistanceTemp, 0));
            }
            else if (CdataPlugin.ccpsCreatePos[dloopCounter] == 5) //from list 1
            {
                dcpointccpsList.AddRange(CdblFreeList1);
            }
            else if (CdataPlugin.ccpsCreatePos[dloopCounter] == 6) //from list 2
            {
                dcpointccpsList.AddRange(CdblFreeList2);
            }
            else
            {
                for (int i = 0; i < CdblInnerList.Count; i++) dcpointccpsList.Add(new Point(CdblInnerList[i].X, dDistanceTemp, 0));
            }
            for (int iCurrent = 0; iCurrent < dcpointccpsList.Count; iCurrent++)
            {
                Seam cseam = new Seam();
                cseam.Name = CdataPlugin.ccpsName[dloopCounter];
                cseam.Number = -1;
                cseam.LoadAttributesFromFile(CdataPlugin.ccpsFile[dloopCounter]);
                cseam.SetInputPositions(dcpointccpsList[iCurrent], dcpointccpsList[iCurrent] + cvDirection);
                cseam.SetPrimaryObject(aFirst);
                cseam.SetSecondaryObject(aSecondPart);
                // Auto position is on, with no automatic direction and a zero up vector by
                // default. ccpsUpdir then decides: 0 gives diagonal automatic direction, 1 and 2
                // +Z and -Z, 3 and 4 -X and +X, 5 and 6 +Y and -Y; other values keep the zero up
                // vector.
                cseam.AutoPosition = true;
                cseam.AutoDirectionType = AutoDirectionTypeEnum.AUTODIR_NA;
                cseam.UpVector = new Vector(0, 0, 0);
                if (CdataPlugin.ccpsUpdir[dloopCounter] == 0)
                    cseam.AutoDirectionType = AutoDirectionTypeEnum.AUTODIR_DIAGONAL;
                else if (CdataPlugin.ccpsUpdir[dloopCounter] == 3)
                    cseam.UpVector = new Vector(-1000, 0, 0);
                else if (CdataPlugin.ccpsUpdir[dloopCounter] == 4)
                    cseam.UpVector = new Vector(1000, 0, 0);
                else if (CdataPlugin.ccpsUpdir[dloopCounter] == 2)
                    cseam.UpVector = new Vector(0, 0, -1000);
                else if (CdataPlugin.ccpsUpdir[dloopCounter] == 1)
                    cseam.UpVector = new Vector(0, 0, 1000);
                else if (CdataPlugin.ccpsUpdir[dloopCounter] == 6)
                    cseam.UpVector = new Vector(0, -1000, 0);
                else if (CdataPlugin.ccpsUpdir[dloopCounter] == 5)
                    cseam.UpVector = new Vector(0, 1000, 0);
                // A failed insert only shows a prompt with the seam name.
                if (!cseam.Insert())
                {
                    Operation.DisplayPrompt(cdgLoc.GetText(StringLookup.ata(19119)) + cseam.Name);
                }
            }
            if (CdataPlugin.ccpsVer[dloopCounter] != 0)
            {
                setpln.End();
            }
        }
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: PlaceJointConnections
    // PARAMETER LIST: first wall, second part
    //-----------------------------------------------------------------------------
    public void PlaceJointConnections(Beam aFirst, Part aSecondPart)
    {
        // A named connection uses number -1. A numbered one has no name and packs ccpjAppNr and
        // ccpjNr as AppNr * 10000000 + Nr, so 1 and 23 give 10000023. When both are set, both are
        // inserted.
        if (CdataPlugin.ccpjName.Length > 0)
        {
            PlaceConnection(aFirst, aSecondPart, -1, CdataPlugin.ccpjName, CdataPlugin.ccpjRotation1, CdataPlugin.ccpjFile1);
        }
        if (CdataPlugin.ccpjNr > 0)
        {
            PlaceConnection(aFirst, aSecondPart, CdataPlugin.ccpjAppNr * 10000000 + CdataPlugin.ccpjNr, "", CdataPlugin.ccpjRotation2, CdataPlugin.ccpjFile2);
        }
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: PlaceConnection
    // PARAMETER LIST: first wall, second part, number, name, up direction, attribute file
    //-----------------------------------------------------------------------------
    public void PlaceConnection(Beam aFirst, Part aSecondPart, int aNumber, string aName, int aUpDirection, string aFile)
    {
        // Inserts a connection between the first part (primary) and the second part (secondary),
        // positioned at their collision plane. The up vector starts at +Z; aUpDirection 0 switches
        // to diagonal automatic direction, 1 to 6 pick +Z, -Z, -X, +X, +Y and -Y, and others keep
        // +Z. A failed insert shows a prompt with the connection name.
        Tekla.Structures.Model.Connection cconnection = new Tekla.Structures.Model.Connection();
        cconnection.SetPrimaryObject(aFirst);
        cconnection.SetSecondaryObject(aSecondPart);
        cconnection.AutoDirectionType = AutoDirectionTypeEnum.AUTODIR_NA;
        cconnection.Name = aName;
        cconnection.Number = aNumber;
        cconnection.PositionType = PositionTypeEnum.COLLISION_PLANE;
        cconnection.UpVector = new Vector(0, 0, 1000);
        if (aUpDirection == 0)
            cconnection.AutoDirectionType = AutoDirectionTypeEnum.AUTODIR_DIAGONAL;
        else if (aUpDirection == 3)
            cconnection.UpVector = new Vector(-1000, 0, 0);
        else if (aUpDirection == 4)
            cconnection.UpVector = new Vector(1000, 0, 0);
        else if (aUpDirection == 2)
            cconnection.UpVector = new Vector(0, 0, -1000);
        else if (aUpDirection == 1)
            cconnection.UpVector = new Vector(0, 0, 1000);
        else if (aUpDirection == 6)
            cconnection.UpVector = new Vector(0, -1000, 0);
        else if (aUpDirection == 5)
            cconnection.UpVector = new Vector(0, 1000, 0);
        cconnection.LoadAttributesFromFile(aFile);
        if (cconnection.Insert())
            return;

        Operation.DisplayPrompt(cdgLoc.GetText(StringLookup.ata(19075)) + cconnection.Name);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: ApplyCutPlanes
    // PARAMETER LIST: first wall, second part
    //  - cuts the second part with a cut plane and top/bottom contour cuts
    //-----------------------------------------------------------------------------
    public void ApplyCutPlanes(Beam aFirst, Part aSecond)
    {
        // Cuts the second part near the first part: an optional cut plane, then optional top and
        // bottom contour cuts. A line from the central line's start along the first part's
        // downward-or-level normal crosses planes through the first part's lower and upper bounds
        // at cutLow and cutHigh. Every cut origin is one of these or their midpoint, pushed along
        // the normal by the configured offset.
        SetPlane setPlane = new SetPlane(CplCurrentModel);
        // Defaults: cut plane offset 0, top and bottom contour offsets 200, bottom height 0 and
        // top height 20.
        Input.Def(ref CdataPlugin.offs1, 0.0);
        Input.Def(ref CdataPlugin.offs2, 200.0);
        Input.Def(ref CdataPlugin.offs3, 200.0);
        Input.Def(ref CdataPlugin.bottomHeight, 0.0);
        Input.Def(ref CdataPlugin.topHeight, 20.0);

        Vector offsetDirection = null;
        CalculateLocationDetail(aFirst, aSecond, 3, ref offsetDirection);
        // Copies are taken before the normal is rescaled to 2000, so the top and bottom directions
        // keep length 100 until they are rescaled themselves.
        Vector topDirection = new Vector(offsetDirection);
        Vector bottomDirection = new Vector(offsetDirection);
        Vector wallDirection = null;
        CalculateLocationDetail(aFirst, aSecond, 1, ref wallDirection);
        offsetDirection.Normalize(2000);
        // The end points are read as CmlcCentralLine last held them, before the SetPlane steps
        // below; the line along the normal starts from this start point.
        Point startPoint = CmlcCentralLine.StartPoint;
        Point endPoint = CmlcCentralLine.EndPoint;
        Point startMoved = new Point(startPoint.X + offsetDirection.X, startPoint.Y + offsetDirection.Y, startPoint.Z + offsetDirection.Z);
        Line startLine = new Line(startPoint, startMoved);
        // Vertical line through the origin, used to tell which bound plane is lower.
        Line verticalLine = new Line(new Point(0, 0, 0), new Point(0, 0, 1000));

        CoordinateSystem csFirst = aFirst.GetCoordinateSystem();
        setPlane.Begin(csFirst.Origin, csFirst.AxisX, csFirst.AxisY);
        aFirst.Select();
        Solid solidFirst = aFirst.GetSolid();
        Point minPoint = solidFirst.MinimumPoint;
        Point maxPoint = solidFirst.MaximumPoint;
        Point minShifted = solidFirst.MinimumPoint;
        minShifted.X = minShifted.X + 100;
        Point maxShifted = solidFirst.MaximumPoint;
        maxShifted.X = maxShifted.X + 100;
        setPlane.AddPoints(new Point[] { minPoint });
        setPlane.AddPoints(new Point[] { maxPoint });
        setPlane.AddPoints(new Point[] { minShifted });
        setPlane.AddPoints(new Point[] { maxShifted });
        setPlane.End();
        Point minRaised = new Point(minShifted.X, minShifted.Y + 100, minShifted.Z);
        Point maxRaised = new Point(maxShifted.X, maxShifted.Y + 100, maxShifted.Z);
        Vector minAxisX = new Vector(minShifted - minPoint);
        Vector minAxisY = new Vector(minRaised - minPoint);
        Vector maxAxisX = new Vector(maxShifted - maxPoint);
        Vector maxAxisY = new Vector(maxRaised - maxPoint);
        GeometricPlane minPlane = new GeometricPlane(minPoint, minAxisX, minAxisY);
        GeometricPlane maxPlane = new GeometricPlane(maxPoint, maxAxisX, maxAxisY);
        Point minIntersection = Intersection.LineToPlane(verticalLine, minPlane);
        Point maxIntersection = Intersection.LineToPlane(verticalLine, maxPlane);
        // Keeps the min names for the lower plane and the max names for the upper one, swapping
        // axes, crossings and planes together so they stay matched.
        if (minIntersection.Z > maxIntersection.Z)
        {
            Vector tempAxisX = new Vector(minAxisX);
            minAxisX = maxAxisX;
            maxAxisX = tempAxisX;
            Vector tempAxisY = new Vector(minAxisY);
            minAxisY = maxAxisY;
            maxAxisY = tempAxisY;
            Point tempPoint = minIntersection;
            minIntersection = maxIntersection;
            maxIntersection = tempPoint;
            GeometricPlane tempPlane = minPlane;
            minPlane = maxPlane;
            maxPlane = tempPlane;
        }
        Vector verticalAxis = new Vector(0, 0, 1000);
        // The wall direction crossed with +Z gives the horizontal axis square to it.
        Vector crossAxis = wallDirection.Cross(verticalAxis);
        // The central line's ends, ordered from low to high Z, are handed to SetPlane at the upper
        // crossing with the wall direction as X axis.
        setPlane.Begin(maxIntersection, wallDirection, crossAxis);
        CmlcCentralLine.Select();
        startPoint = CmlcCentralLine.StartPoint;
        endPoint = CmlcCentralLine.EndPoint;
        if (startPoint.Z > endPoint.Z)
        {
            startPoint = CmlcCentralLine.EndPoint;
            endPoint = CmlcCentralLine.StartPoint;
        }
        CmlcCentralLine.Select();
        setPlane.AddPoints(new Point[] { startPoint });
        setPlane.AddPoints(new Point[] { endPoint });
        setPlane.End();
        // Crossings of the line from the central line start with the lower and upper bound planes;
        // every cut origin is built from these two.
        Point cutLow = Intersection.LineToPlane(startLine, minPlane);
        Point cutHigh = Intersection.LineToPlane(startLine, maxPlane);

        int cutPlaneUse = CdataPlugin.cutsCB2;
        int cutType = CdataPlugin.cutsCB1;
        int cutPosition = CdataPlugin.cutsCB3;
        double cutOffset = CdataPlugin.offs1;
        // A cut plane is made only when cutsCB1 (the cut type) is non-zero and cutsCB2 is 1.
        if (cutType != 0 && cutPlaneUse == 1)
        {
            Point planeOrigin = new Point();
            Vector planeAxisX = new Vector();
            // cutsCB3 picks the base: 0 the lower crossing, 1 the midpoint, 2 the upper crossing,
            // each pushed by offs1 along the normal; other values leave the origin at (0, 0, 0).
            if (cutPosition == 0)
            {
                offsetDirection.Normalize(cutOffset);
                planeOrigin.X = cutLow.X + offsetDirection.X;
                planeOrigin.Y = cutLow.Y + offsetDirection.Y;
                planeOrigin.Z = cutLow.Z + offsetDirection.Z;
            }
            else if (cutPosition == 1)
            {
                offsetDirection.Normalize(cutOffset);
                planeOrigin.X = (cutLow.X + cutHigh.X) / 2 + offsetDirection.X;
                planeOrigin.Y = (cutLow.Y + cutHigh.Y) / 2 + offsetDirection.Y;
                planeOrigin.Z = (cutLow.Z + cutHigh.Z) / 2 + offsetDirection.Z;
            }
            else if (cutPosition == 2)
            {
                offsetDirection.Normalize(cutOffset);
                planeOrigin.X = cutHigh.X + offsetDirection.X;
                planeOrigin.Y = cutHigh.Y + offsetDirection.Y;
                planeOrigin.Z = cutHigh.Z + offsetDirection.Z;
            }
            // Plane through that origin spanned by the wall direction and Y; the cut's origin is
            // the central line's start (types 1 and 3) or end (type 2) projected onto it.
            GeometricPlane offsetPlane = new GeometricPlane(planeOrigin, wallDirection, new Vector(0, 1000, 0));
            Point projectedPoint = new Point();
            if (cutType == 1)
            {
                projectedPoint = Projection.PointToPlane(startPoint, offsetPlane);
                // Type 1 aligns the cut with the wall, and types 2 and 3 with the central line.
                planeAxisX = wallDirection;
            }
            else if (cutType == 2)
            {
                projectedPoint = Projection.PointToPlane(endPoint, offsetPlane);
                planeAxisX = new Vector(CmlcCentralLine.EndPoint - CmlcCentralLine.StartPoint);
            }
            else if (cutType == 3)
            {
                projectedPoint = Projection.PointToPlane(startPoint, offsetPlane);
                planeAxisX = new Vector(CmlcCentralLine.EndPoint - CmlcCentralLine.StartPoint);
            }
            // Negating the whole axis when its X is negative makes the plane's orientation
            // independent of which way the source direction ran.
            if (planeAxisX.X < 0)
            {
                planeAxisX.X = -1 * planeAxisX.X;
                planeAxisX.Y = -1 * planeAxisX.Y;
                planeAxisX.Z = -1 * planeAxisX.Z;
            }
            // The cut plane belongs to the second part through Father.
            CutPlane cutPlane = new CutPlane();
            cutPlane.Plane = new Plane();
            cutPlane.Plane.Origin = projectedPoint;
            cutPlane.Plane.AxisX = planeAxisX;
            cutPlane.Plane.AxisY = new Vector(0, 1000, 0);
            cutPlane.Father = aSecond;
            cutPlane.Insert();
        }

        int contourUse = CdataPlugin.cutsCB4;
        int topPosition = CdataPlugin.cutsCB5;
        int bottomPosition = CdataPlugin.cutsCB6;
        double topOffset = CdataPlugin.offs2;
        double bottomOffset = CdataPlugin.offs3;
        double topHeight = CdataPlugin.topHeight;
        double bottomHeight = CdataPlugin.bottomHeight;
        // cutsCB4 0 skips the contour cuts; the cut plane above has already been inserted by then.
        if (contourUse == 0)
        {
            return;
        }
        Point topOrigin = new Point();
        Point bottomOrigin = new Point();
        aSecond.Select();
        // The copies of the normal are scaled to the top and bottom offsets.
        topDirection.Normalize(topOffset);
        bottomDirection.Normalize(bottomOffset);
        // cutsCB5 and cutsCB6 place the top and bottom origins as for the cut plane: lower
        // crossing, midpoint or upper crossing, pushed by offs2 and offs3 along the normal; other
        // values leave them at the origin.
        if (topPosition == 0)
        {
            topOrigin.X = cutLow.X + topDirection.X;
            topOrigin.Y = cutLow.Y + topDirection.Y;
            topOrigin.Z = cutLow.Z + topDirection.Z;
        }
        else if (topPosition == 1)
        {
            topOrigin.X = (cutLow.X + cutHigh.X) / 2 + topDirection.X;
            topOrigin.Y = (cutLow.Y + cutHigh.Y) / 2 + topDirection.Y;
            topOrigin.Z = (cutLow.Z + cutHigh.Z) / 2 + topDirection.Z;
        }
        else if (topPosition == 2)
        {
            topOrigin.X = cutHigh.X + topDirection.X;
            topOrigin.Y = cutHigh.Y + topDirection.Y;
            topOrigin.Z = cutHigh.Z + topDirection.Z;
        }
        if (bottomPosition == 0)
        {
            bottomOrigin.X = cutLow.X + bottomDirection.X;
            bottomOrigin.Y = cutLow.Y + bottomDirection.Y;
            bottomOrigin.Z = cutLow.Z + bottomDirection.Z;
        }
        else if (bottomPosition == 1)
        {
            bottomOrigin.X = (cutLow.X + cutHigh.X) / 2 + bottomDirection.X;
            bottomOrigin.Y = (cutLow.Y + cutHigh.Y) / 2 + bottomDirection.Y;
            bottomOrigin.Z = (cutLow.Z + cutHigh.Z) / 2 + bottomDirection.Z;
        }
        else if (bottomPosition == 2)
        {
            bottomOrigin.X = cutHigh.X + bottomDirection.X;
            bottomOrigin.Y = cutHigh.Y + bottomDirection.Y;
            bottomOrigin.Z = cutHigh.Z + bottomDirection.Z;
        }
        // The upper plane's X axis is turned toward +X before it becomes the X axis of the contour
        // cut planes.
        if (maxAxisX.X < 0)
        {
            maxAxisX *= -1.0;
        }

        CoordinateSystem csSecond = aSecond.GetCoordinateSystem();
        setPlane.Begin(csSecond.Origin, csSecond.AxisX, new Vector(0, 100, 0));
        aSecond.Select();
        Solid solidSecond = aSecond.GetSolid();
        // Corners of the second part's bounds, widened by 5 in X and Z: corner1 at minimum X and
        // Z, corner3 at maximum, corner2 and corner4 mixing them. They are handed to SetPlane in
        // the second part's system.
        Point corner1 = solidSecond.MinimumPoint;
        Point corner3 = solidSecond.MaximumPoint;
        corner1.X -= 5;
        corner3.X += 5;
        corner1.Z = solidSecond.MinimumPoint.Z - 5;
        corner3.Z = solidSecond.MaximumPoint.Z + 5;
        Point corner2 = new Point(corner3);
        corner2.X = corner1.X;
        Point corner4 = new Point(corner1);
        corner4.X = corner3.X;
        setPlane.AddPoints(new Point[] { corner1 });
        setPlane.AddPoints(new Point[] { corner3 });
        setPlane.AddPoints(new Point[] { corner2 });
        setPlane.AddPoints(new Point[] { corner4 });
        setPlane.End();
        aSecond.Select();
        // Extra depth that each contour cut reaches past the face; it is added to the plate
        // thickness.
        double extraDepth = 5;

        // Top contour cut, made only for a non-zero topHeight.
        if (topHeight != 0)
        {
            setPlane.Begin(topOrigin, maxAxisX, maxAxisY);
            // After sorting, corner1 is at least as high as corner2 and corner3 at least as high
            // as corner4, and the order corner1, corner2, corner4, corner3 walks around the
            // rectangle. The sort changes the locals, which the bottom cut reuses.
            SortPointsByZ(ref corner1, ref corner2, ref corner3, ref corner4);
            aSecond.Select();
            solidSecond = aSecond.GetSolid();
            Point p1 = new Point(corner1);
            Point p2 = new Point(corner2);
            Point p3 = new Point(corner4);
            Point p4 = new Point(corner3);
            // With thickness topHeight + 5 centred at maxY + 5 - (topHeight + 5) / 2, the plate
            // spans from maxY - topHeight to maxY + 5. Example: topHeight 20 puts the middle at
            // maxY - 7.5.
            double halfDepth = (topHeight + extraDepth) / 2;
            p1.Y = solidSecond.MaximumPoint.Y + extraDepth - halfDepth;
            p2.Y = solidSecond.MaximumPoint.Y + extraDepth - halfDepth;
            p3.Y = solidSecond.MaximumPoint.Y + extraDepth - halfDepth;
            p4.Y = solidSecond.MaximumPoint.Y + extraDepth - halfDepth;
            ArrayList corners = new ArrayList();
            corners.Add(p1);
            corners.Add(p2);
            corners.Add(p3);
            corners.Add(p4);
            ArrayList sliceIntersections = new ArrayList();
            // Slices through the top band find the solid's extreme X there; without any hit no top
            // cut is made.
            CollectSliceIntersections(ref sliceIntersections, solidSecond.MaximumPoint.Y, topHeight, solidSecond);
            Point leftPoint = null;
            Point rightPoint = null;
            GetExtremePointsX(sliceIntersections, ref leftPoint, ref rightPoint);
            if (leftPoint != null && rightPoint != null)
            {
                leftPoint.Y = solidSecond.MaximumPoint.Y + extraDepth - halfDepth;
                rightPoint.Y = solidSecond.MaximumPoint.Y + extraDepth - halfDepth;
                Vector edgeVector = new Vector(leftPoint - rightPoint);
                csSecond = aSecond.GetCoordinateSystem();
                Vector partAxis = csSecond.AxisX;
                // The part axis is turned so its Z is not positive before the angle to the edge is
                // measured.
                if (partAxis.Z > 0)
                {
                    partAxis *= -1.0;
                }
                // Angle in radians between the edge and the axis, as CalculateEdgeExtension
                // expects.
                double angle = edgeVector.GetAngleBetween(partAxis);
                // Each end moves out by 5 / sin(angle). Example: 30 degrees gives 10.
                double extension = CalculateEdgeExtension(angle);
                leftPoint.X -= extension;
                rightPoint.X += extension;
                ArrayList contourA = new ArrayList();
                contourA.Add(leftPoint);
                contourA.Add(rightPoint);
                ArrayList contourB = new ArrayList();
                contourB.Add(leftPoint);
                contourB.Add(rightPoint);
                // Corners with Z at or above 0 are taken starting from the last corner below 0, so
                // they come in contour order. Both windings are tried after the two edge points,
                // and the one enclosing more area is cut.
                int startIndex = FindLastNegativeZIndex(corners);
                ArrayList upperCorners = new ArrayList();
                for (int i = 0; i < corners.Count; i++)
                {
                    int index = (i + startIndex) % corners.Count;
                    Point corner = corners[index] as Point;
                    if (corner.Z >= 0)
                    {
                        upperCorners.Add(corner);
                    }
                }
                contourA.AddRange(upperCorners);
                upperCorners.Reverse();
                contourB.AddRange(upperCorners);
                double areaA = ComputeArea(ref contourA);
                double areaB = ComputeArea(ref contourB);
                if (areaA > areaB)
                {
                    CutWithContour(contourA, aSecond, topHeight, extraDepth);
                }
                else
                {
                    CutWithContour(contourB, aSecond, topHeight, extraDepth);
                }
            }
            setPlane.End();
        }
        if (bottomHeight == 0)
        {
            return;
        }
        setPlane.Begin(bottomOrigin, maxAxisX, maxAxisY);
        SortPointsByZ(ref corner1, ref corner2, ref corner3, ref corner4);
        aSecond.Select();
        solidSecond = aSecond.GetSolid();
        Point b1 = new Point(corner1);
        Point b2 = new Point(corner2);
        Point b3 = new Point(corner4);
        Point b4 = new Point(corner3);
        // Mirrors the top cut at the minimum Y: the middle is minY - 5 + (bottomHeight + 5) / 2,
        // so the plate spans minY - 5 to minY + bottomHeight. Example: bottomHeight 20 puts the
        // middle at minY + 7.5.
        double bottomHalfDepth = (bottomHeight + extraDepth) / 2;
        b1.Y = solidSecond.MinimumPoint.Y - extraDepth + bottomHalfDepth;
        b2.Y = solidSecond.MinimumPoint.Y - extraDepth + bottomHalfDepth;
        b3.Y = solidSecond.MinimumPoint.Y - extraDepth + bottomHalfDepth;
        b4.Y = solidSecond.MinimumPoint.Y - extraDepth + bottomHalfDepth;
        ArrayList bottomCorners = new ArrayList();
        bottomCorners.Add(b1);
        bottomCorners.Add(b2);
        bottomCorners.Add(b3);
        bottomCorners.Add(b4);
        Point bottomLeft = null;
        Point bottomRight = null;
        ArrayList bottomIntersections = new ArrayList();
        // Slices run from minY + bottomHeight down to just above minY.
        CollectSliceIntersections(ref bottomIntersections, solidSecond.MinimumPoint.Y + bottomHeight, bottomHeight, solidSecond);
        GetExtremePointsX(bottomIntersections, ref bottomLeft, ref bottomRight);
        if (bottomLeft != null && bottomRight != null)
        {
            bottomLeft.Y = solidSecond.MinimumPoint.Y - extraDepth + bottomHalfDepth;
            bottomRight.Y = solidSecond.MinimumPoint.Y - extraDepth + bottomHalfDepth;
            Vector edgeVector = new Vector(bottomLeft - bottomRight);
            csSecond = aSecond.GetCoordinateSystem();
            Vector partAxis = csSecond.AxisX;
            if (partAxis.Z > 0)
            {
                partAxis *= -1.0;
            }
            double angle = edgeVector.GetAngleBetween(partAxis);
            double extension = CalculateEdgeExtension(angle);
            bottomLeft.X -= extension;
            bottomRight.X += extension;
            ArrayList contourA = new ArrayList();
            contourA.Add(bottomLeft);
            contourA.Add(bottomRight);
            ArrayList contourB = new ArrayList();
            contourB.Add(bottomLeft);
            contourB.Add(bottomRight);
            int startIndex = FindLastNegativeZIndex(bottomCorners);
            ArrayList upperCorners = new ArrayList();
            for (int i = 0; i < bottomCorners.Count; i++)
            {
                int index = (i + startIndex) % bottomCorners.Count;
                Point corner = bottomCorners[index] as Point;
                if (corner.Z >= 0)
                {
                    upperCorners.Add(corner);
                }
            }
            contourA.AddRange(upperCorners);
            upperCorners.Reverse();
            contourB.AddRange(upperCorners);
            double areaA = ComputeArea(ref contourA);
            double areaB = ComputeArea(ref contourB);
            if (areaA > areaB)
            {
                CutWithContour(contourA, aSecond, bottomHeight, extraDepth);
            }
            else
            {
                CutWithContour(contourB, aSecond, bottomHeight, extraDepth);
            }
        }
        // Clears the points handed to SetPlane before ending the last context.
        setPlane.RemoveAllPoints();
        setPlane.End();
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: ApplyFittingCut
    // PARAMETER LIST: first wall, second part
    //  - fits the second part to a plane near the first wall
    //-----------------------------------------------------------------------------
    public void ApplyFittingCut(Beam aFirst, Part aSecond)
    {
        // Builds the same plane as the cut plane in ApplyCutPlanes, but inserts a Fitting on the
        // second part instead of a CutPlane and does not check cutsCB2. With cutsCB1 at 0 it
        // returns after the SetPlane steps without adding anything.
        SetPlane setPlane = new SetPlane(CplCurrentModel);
        Input.Def(ref CdataPlugin.offs1, 0.0);
        Vector offsetDirection = null;
        CalculateLocationDetail(aFirst, aSecond, 3, ref offsetDirection);
        Vector wallDirection = null;
        CalculateLocationDetail(aFirst, aSecond, 1, ref wallDirection);
        offsetDirection.Normalize(2000);
        Point startPoint = CmlcCentralLine.StartPoint;
        Point endPoint = CmlcCentralLine.EndPoint;
        Point startMoved = new Point(startPoint.X + offsetDirection.X, startPoint.Y + offsetDirection.Y, startPoint.Z + offsetDirection.Z);
        Line startLine = new Line(startPoint, startMoved);
        Line verticalLine = new Line(new Point(0, 0, 0), new Point(0, 0, 1000));

        CoordinateSystem csFirst = aFirst.GetCoordinateSystem();
        setPlane.Begin(csFirst.Origin, csFirst.AxisX, csFirst.AxisY);
        aFirst.Select();
        Solid solidFirst = aFirst.GetSolid();
        Point minPoint = solidFirst.MinimumPoint;
        Point maxPoint = solidFirst.MaximumPoint;
        Point minShifted = solidFirst.MinimumPoint;
        minShifted.X = minShifted.X + 100;
        Point maxShifted = solidFirst.MaximumPoint;
        maxShifted.X = maxShifted.X + 100;
        setPlane.AddPoints(new Point[] { minPoint });
        setPlane.AddPoints(new Point[] { maxPoint });
        setPlane.AddPoints(new Point[] { minShifted });
        setPlane.AddPoints(new Point[] { maxShifted });
        setPlane.End();
        Point minRaised = new Point(minShifted.X, minShifted.Y + 100, minShifted.Z);
        Point maxRaised = new Point(maxShifted.X, maxShifted.Y + 100, maxShifted.Z);
        GeometricPlane minPlane = new GeometricPlane(minPoint, new Vector(minShifted - minPoint), new Vector(minRaised - minPoint));
        GeometricPlane maxPlane = new GeometricPlane(maxPoint, new Vector(maxShifted - maxPoint), new Vector(maxRaised - maxPoint));
        Point minIntersection = Intersection.LineToPlane(verticalLine, minPlane);
        Point maxIntersection = Intersection.LineToPlane(verticalLine, maxPlane);
        if (minIntersection.Z > maxIntersection.Z)
        {
            Point tempPoint = minIntersection;
            minIntersection = maxIntersection;
            maxIntersection = tempPoint;
            GeometricPlane tempPlane = minPlane;
            minPlane = maxPlane;
            maxPlane = tempPlane;
        }
        Vector verticalAxis = new Vector(0, 0, 1000);
        Vector crossAxis = wallDirection.Cross(verticalAxis);
        setPlane.Begin(maxIntersection, wallDirection, crossAxis);
        CmlcCentralLine.Select();
        startPoint = CmlcCentralLine.StartPoint;
        endPoint = CmlcCentralLine.EndPoint;
        if (startPoint.Z > endPoint.Z)
        {
            startPoint = CmlcCentralLine.EndPoint;
            endPoint = CmlcCentralLine.StartPoint;
        }
        CmlcCentralLine.Select();
        setPlane.AddPoints(new Point[] { startPoint });
        setPlane.AddPoints(new Point[] { endPoint });
        setPlane.End();
        Point cutLow = Intersection.LineToPlane(startLine, minPlane);
        Point cutHigh = Intersection.LineToPlane(startLine, maxPlane);

        int cutType = CdataPlugin.cutsCB1;
        int cutPosition = CdataPlugin.cutsCB3;
        double cutOffset = CdataPlugin.offs1;
        if (cutType == 0)
        {
            return;
        }
        Point planeOrigin = new Point();
        Vector planeAxisX = new Vector();
        if (cutPosition == 0)
        {
            offsetDirection.Normalize(cutOffset);
            planeOrigin.X = cutLow.X + offsetDirection.X;
            planeOrigin.Y = cutLow.Y + offsetDirection.Y;
            planeOrigin.Z = cutLow.Z + offsetDirection.Z;
        }
        else if (cutPosition == 1)
        {
            offsetDirection.Normalize(cutOffset);
            planeOrigin.X = (cutLow.X + cutHigh.X) / 2 + offsetDirection.X;
            planeOrigin.Y = (cutLow.Y + cutHigh.Y) / 2 + offsetDirection.Y;
            planeOrigin.Z = (cutLow.Z + cutHigh.Z) / 2 + offsetDirection.Z;
        }
        else if (cutPosition == 2)
        {
            offsetDirection.Normalize(cutOffset);
            planeOrigin.X = cutHigh.X + offsetDirection.X;
            planeOrigin.Y = cutHigh.Y + offsetDirection.Y;
            planeOrigin.Z = cutHigh.Z + offsetDirection.Z;
        }
        GeometricPlane offsetPlane = new GeometricPlane(planeOrigin, wallDirection, new Vector(0, 1000, 0));
        Point projectedPoint = new Point();
        if (cutType == 1)
        {
            projectedPoint = Projection.PointToPlane(startPoint, offsetPlane);
            planeAxisX = wallDirection;
        }
        else if (cutType == 2)
        {
            projectedPoint = Projection.PointToPlane(endPoint, offsetPlane);
            planeAxisX = new Vector(CmlcCentralLine.EndPoint - CmlcCentralLine.StartPoint);
        }
        else if (cutType == 3)
        {
            projectedPoint = Projection.PointToPlane(startPoint, offsetPlane);
            planeAxisX = new Vector(CmlcCentralLine.EndPoint - CmlcCentralLine.StartPoint);
        }
        if (planeAxisX.X < 0)
        {
            planeAxisX.X = -1 * planeAxisX.X;
            planeAxisX.Y = -1 * planeAxisX.Y;
            planeAxisX.Z = -1 * planeAxisX.Z;
        }
        Fitting fitting = new Fitting();
        fitting.Plane = new Plane();
        fitting.Plane.Origin = projectedPoint;
        fitting.Plane.AxisX = planeAxisX;
        fitting.Plane.AxisY = new Vector(0, 1000, 0);
        fitting.Father = aSecond;
        fitting.Insert();
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: PlaceCutContours
    // PARAMETER LIST: first wall, second part
    //  - cuts recesses into the second part on the calculated positions
    //-----------------------------------------------------------------------------
    public void PlaceCutContours(Beam aFirst, Part aSecond)
    {
        // Cuts recesses into the second part at the chosen layout positions, one on the top face
        // and one on the bottom face per position. cutsCB7 picks the shape: 0 a rectangular beam
        // cut, 1 a plate outline along the joint direction (all plates are cut after the loop), 2
        // a stepped contour. Defaults are written into the settings first, also when cutsCB9 is 0
        // and nothing is cut.
        SetPlane setPlane = new SetPlane(CplCurrentModel);
        Input.Def(ref CdataPlugin.cutsOffset4, 300.0);
        Input.Def(ref CdataPlugin.cutsOffset5, 300.0);
        int cutMode = CdataPlugin.cutsCB7;
        // Widths: with neither given, both default to 100, or 300 for the stepped contour; with
        // one given, the other copies it.
        if (CdataPlugin.cutsBLvalue == Constants.DEF && CdataPlugin.cutsBRvalue == Constants.DEF)
        {
            double defaultWidth = 100;
            if (cutMode == 2)
            {
                defaultWidth = 300;
            }
            Input.Def(ref CdataPlugin.cutsBLvalue, defaultWidth);
            Input.Def(ref CdataPlugin.cutsBRvalue, defaultWidth);
        }
        else if (CdataPlugin.cutsBLvalue != Constants.DEF && CdataPlugin.cutsBRvalue == Constants.DEF)
        {
            Input.Def(ref CdataPlugin.cutsBRvalue, CdataPlugin.cutsBLvalue);
        }
        else if (CdataPlugin.cutsBLvalue == Constants.DEF && CdataPlugin.cutsBRvalue != Constants.DEF)
        {
            Input.Def(ref CdataPlugin.cutsBLvalue, CdataPlugin.cutsBRvalue);
        }
        Input.Def(ref CdataPlugin.cutsBvalue, 200.0);
        Input.Def(ref CdataPlugin.cutsB2value, 200.0);
        double leftWidth = CdataPlugin.cutsBLvalue;
        double rightWidth = CdataPlugin.cutsBRvalue;
        double contourWidth = CdataPlugin.cutsBvalue;
        double contourHeight = CdataPlugin.cutsB2value;
        int topLocation = CdataPlugin.cutsCB8;
        int bottomLocation = CdataPlugin.cutsCB10;
        double topOffset = CdataPlugin.cutsOffset4;
        double bottomOffset = CdataPlugin.cutsOffset5;
        int positionType = CdataPlugin.cutsCB9;
        Solid solidSecond = aSecond.GetSolid();
        // Recess depths default to the mean of the absolute Y bounds. Example: Y from -100 to 100
        // gives 100.
        Input.Def(ref CdataPlugin.cutsHT2value, (Math.Abs(solidSecond.MaximumPoint.Y) + Math.Abs(solidSecond.MinimumPoint.Y)) / 2);
        Input.Def(ref CdataPlugin.cutsHT2value2, (Math.Abs(solidSecond.MaximumPoint.Y) + Math.Abs(solidSecond.MinimumPoint.Y)) / 2);
        double topDepth = CdataPlugin.cutsHT2value;
        double bottomDepth = CdataPlugin.cutsHT2value2;
        // cutsCB9 0 returns before any cut; other values also select the positions through
        // CollectCutPositions.
        if (positionType == 0)
        {
            return;
        }

        Vector offsetDirection = null;
        CalculateLocationDetail(aFirst, aSecond, 3, ref offsetDirection);
        offsetDirection.Normalize(2000);
        // Probe from the origin along the first part's downward-or-level normal, 2000 long; its
        // crossings with the bound planes give lowPoint and highPoint.
        Line offsetLine = new Line(new Point(0, 0, 0), offsetDirection);
        CoordinateSystem csFirst = aFirst.GetCoordinateSystem();
        setPlane.Begin(csFirst.Origin, csFirst.AxisX, csFirst.AxisY);
        aFirst.Select();
        Solid solidFirst = aFirst.GetSolid();
        Point minPoint = solidFirst.MinimumPoint;
        Point maxPoint = solidFirst.MaximumPoint;
        Point minShifted = solidFirst.MinimumPoint;
        minShifted.X = minShifted.X + 100;
        Point maxShifted = solidFirst.MaximumPoint;
        maxShifted.X = maxShifted.X + 100;
        setPlane.AddPoints(new Point[] { minPoint });
        setPlane.AddPoints(new Point[] { maxPoint });
        setPlane.AddPoints(new Point[] { minShifted });
        setPlane.AddPoints(new Point[] { maxShifted });
        setPlane.End();
        Point minRaised = new Point(minShifted.X, minShifted.Y + 100, minShifted.Z);
        Point maxRaised = new Point(maxShifted.X, maxShifted.Y + 100, maxShifted.Z);
        Vector maxAxisX = new Vector(maxShifted - maxPoint);
        Vector maxAxisY = new Vector(maxRaised - maxPoint);
        GeometricPlane minPlane = new GeometricPlane(minPoint, new Vector(minShifted - minPoint), new Vector(minRaised - minPoint));
        GeometricPlane maxPlane = new GeometricPlane(maxPoint, maxAxisX, maxAxisY);
        Point lowPoint = Intersection.LineToPlane(offsetLine, minPlane);
        Point highPoint = Intersection.LineToPlane(offsetLine, maxPlane);
        if (maxAxisX.X < 0)
        {
            maxAxisX *= -1.0;
        }
        setPlane.AddPoints(new Point[] { lowPoint });
        setPlane.AddPoints(new Point[] { highPoint });
        setPlane.Begin(new Point(0, 0, 0), maxAxisX, maxAxisY);

        double topLevel = 0;
        aSecond.Select();
        solidSecond = aSecond.GetSolid();
        // The larger Z bound plus 0.26 is the level the beam and contour cuts start from.
        if (solidSecond.MinimumPoint.Z > solidSecond.MaximumPoint.Z)
        {
            topLevel = solidSecond.MinimumPoint.Z;
        }
        else
        {
            topLevel = solidSecond.MaximumPoint.Z;
        }
        topLevel += 0.26;
        if (lowPoint.Z > highPoint.Z)
        {
            Point tempPoint = new Point(highPoint);
            highPoint = lowPoint;
            lowPoint = tempPoint;
        }
        double topCutLevel = 0;
        double bottomCutLevel = 0;
        // Top and bottom cut levels use their own location and offset; see CalculateCutLevel.
        CalculateCutLevel(ref topCutLevel, lowPoint, highPoint, topLocation, topOffset);
        CalculateCutLevel(ref bottomCutLevel, lowPoint, highPoint, bottomLocation, bottomOffset);
        ArrayList cutPositions = new ArrayList();
        CollectCutPositions(ref cutPositions, positionType);
        ArrayList cutPlates = new ArrayList();
        // Plate cuts with cutsCB3 0 open a plane at the lower crossing for the whole loop; it is
        // ended after the plates are cut.
        if (cutMode == 1 && CdataPlugin.cutsCB3 != 2)
        {
            if (CdataPlugin.cutsCB3 == 0)
            {
                setPlane.Begin(lowPoint, new Vector(100, 0, 0), new Vector(0, 100, 0));
            }
        }
        for (int i = 0; i < cutPositions.Count; i++)
        {
            Point cutPosition = cutPositions[i] as Point;
            // Crossings of a vertical line through the position with the second part; location 3
            // measures down from their highest Z.
            ArrayList verticalIntersections = solidSecond.Intersect(new Point(cutPosition.X, cutPosition.Y, solidSecond.MinimumPoint.Z), new Point(cutPosition.X, cutPosition.Y, solidSecond.MaximumPoint.Z));
            if (cutMode == 0)
            {
                // Each position gets a top and a bottom recess with the same widths but their own
                // depth and level.
                CreateBeamCut(cutPosition, topLevel, topCutLevel, leftWidth, rightWidth, topDepth, aSecond, true, topLocation, verticalIntersections);
                CreateBeamCut(cutPosition, topLevel, bottomCutLevel, leftWidth, rightWidth, bottomDepth, aSecond, false, bottomLocation, verticalIntersections);
            }
            else if (cutMode == 1)
            {
                CreateCutPlate(cutPosition, topLevel, CdataPlugin.cutsOffset4, lowPoint, highPoint, leftWidth, rightWidth, topDepth, aSecond, aFirst, ref cutPlates, true, topLocation);
                CreateCutPlate(cutPosition, topLevel, CdataPlugin.cutsOffset5, lowPoint, highPoint, leftWidth, rightWidth, bottomDepth, aSecond, aFirst, ref cutPlates, false, bottomLocation);
            }
            else if (cutMode == 2)
            {
                CreateContourCut(cutPosition, topLevel, topCutLevel, contourWidth, contourHeight, leftWidth, rightWidth, topDepth, aSecond, true, topLocation, verticalIntersections);
                CreateContourCut(cutPosition, topLevel, bottomCutLevel, contourWidth, contourHeight, leftWidth, rightWidth, bottomDepth, aSecond, false, bottomLocation, verticalIntersections);
            }
        }
        // Plates are cut only after every position has produced its two plates.
        if (cutMode == 1)
        {
            CutWithPlates(aSecond, cutPlates);
        }
        if (cutMode == 1 && CdataPlugin.cutsCB3 != 2)
        {
            if (CdataPlugin.cutsCB3 == 0)
            {
                setPlane.End();
            }
        }
        setPlane.End();
    }

    /// <summary>
    /// Cuts the part with each collected plate in list order; the plates go to PartCut and are not
    /// inserted here.
    /// </summary>
    private void CutWithPlates(Part aPart, ArrayList aPlates)
    {
        for (int i = 0; i < aPlates.Count; i++)
        {
            ContourPlate plate = aPlates[i] as ContourPlate;
            pelnovel.Model.PartCut(aPart, plate);
        }
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CreateCutPlate
    //  - creates a cutting plate for one side of the second part
    //-----------------------------------------------------------------------------
    private void CreateCutPlate(Point aPosition, double aLevel, double aOffset, Point aLow, Point aHigh, double aLeftWidth, double aRightWidth, double aDepth, Part aSecond, Beam aFirst, ref ArrayList aPlates, bool aTopSide, int aLocation)
    {
        // Builds, without inserting, the contour plate for one recess along the type 7 direction.
        // The outline runs from the cut start point to a point aOffset further along the
        // direction, is left plus right width wide, and may gain a fifth point where the solid is
        // highest along one side. The plate lies at the middle Y of the recess band and is aDepth
        // + 0.26 thick.
        Vector direction = null;
        CalculateLocationDetail(aFirst, aSecond, 7, ref direction);
        direction.Normalize(500);
        Solid solid = aSecond.GetSolid();
        Point basePoint = null;
        CalculateCutPoint(ref basePoint, aLow, aHigh, direction, aSecond, aPosition, aLocation);
        direction.Normalize(aOffset);
        // Point aOffset along the direction from the start point.
        Point offsetPoint = new Point(basePoint.X + direction.X, basePoint.Y + direction.Y, basePoint.Z + direction.Z);
        // The band runs from 0.26 outside the face to aDepth inside, and its middle becomes the
        // plate's Y. Example: top side, maxY 100 and depth 50 give 100.26 to 50, middle 75.13.
        double outerY = solid.MaximumPoint.Y + 0.26;
        double innerY = solid.MaximumPoint.Y - aDepth;
        if (!aTopSide)
        {
            outerY = solid.MinimumPoint.Y - 0.26;
            innerY = solid.MinimumPoint.Y + aDepth;
        }
        double middleY = (outerY + innerY) / 2;
        basePoint.Y = middleY;
        offsetPoint.Y = middleY;
        // Shifting by (left - right) / 2 lets each side reach its own width from the position.
        // Example: widths 150 and 50 shift by 50 toward -X.
        double shiftX = aLeftWidth - aRightWidth;
        shiftX /= 2;
        basePoint.X -= shiftX;
        offsetPoint.X -= shiftX;
        // Bounding box diagonal plus 10, so a line this long either way from any point in the box
        // leaves the box.
        double reach = Distance.PointToPoint(solid.MinimumPoint, solid.MaximumPoint);
        reach += 10;
        Vector backward = new Vector(direction);
        backward.Normalize(-reach);
        Vector forward = new Vector(direction);
        forward.Normalize(reach);
        // For locations other than 3, the start point moves to the highest crossing with the solid
        // of a line through the offset point along the direction.
        if (aLocation != 3)
        {
            Point lineStart = new Point(offsetPoint.X + backward.X, offsetPoint.Y + backward.Y, offsetPoint.Z + backward.Z);
            Point lineEnd = new Point(offsetPoint.X + forward.X, offsetPoint.Y + forward.Y, offsetPoint.Z + forward.Z);
            ArrayList crossings = solid.Intersect(lineStart, lineEnd);
            Point highest = null;
            GetHighestPoint(ref highest, crossings);
            basePoint = new Point(highest);
        }
        // Side vector: the direction turned a quarter about Y as (z, y, -x), half the total width
        // long.
        Vector side = new Vector(direction.Z, direction.Y, -direction.X);
        side.Normalize((aRightWidth + aLeftWidth) / 2);
        Point corner1 = new Point(offsetPoint.X + side.X, offsetPoint.Y + side.Y, offsetPoint.Z + side.Z);
        Point corner2 = new Point(basePoint.X + side.X, basePoint.Y + side.Y, basePoint.Z + side.Z);
        Point corner3 = new Point(basePoint.X - side.X, basePoint.Y - side.Y, basePoint.Z - side.Z);
        Point corner4 = new Point(offsetPoint.X - side.X, offsetPoint.Y - side.Y, offsetPoint.Z - side.Z);
        // Lines from each far corner toward the near corner, extended backward along the
        // direction, find the highest point of the solid on that side; with no crossing the point
        // stays null.
        ArrayList crossings1 = solid.Intersect(corner1, new Point(corner2.X + backward.X, middleY, corner2.Z + backward.Z));
        Point extra1 = null;
        GetHighestPoint(ref extra1, crossings1);
        ArrayList crossings2 = solid.Intersect(corner4, new Point(corner3.X + backward.X, middleY, corner3.Z + backward.Z));
        Point extra2 = null;
        GetHighestPoint(ref extra2, crossings2);
        ArrayList contour = new ArrayList();
        contour.Add(corner1);
        contour.Add(corner2);
        contour.Add(corner3);
        contour.Add(corner4);
        // The rectangle's area is compared with five-point outlines that add each extra point
        // after corner2, and the larger outline is kept.
        double area = CalculateContourArea(ref contour);
        if (extra1 != null)
        {
            ArrayList contour1 = new ArrayList();
            contour1.Add(corner1);
            contour1.Add(corner2);
            contour1.Add(extra1);
            contour1.Add(corner3);
            contour1.Add(corner4);
            double area1 = CalculateContourArea(ref contour1);
            if (area < area1)
            {
                area = area1;
                contour.Clear();
                contour.AddRange(contour1);
            }
        }
        if (extra2 != null)
        {
            ArrayList contour2 = new ArrayList();
            contour2.Add(corner1);
            contour2.Add(corner2);
            contour2.Add(extra2);
            contour2.Add(corner3);
            contour2.Add(corner4);
            double area2 = CalculateContourArea(ref contour2);
            if (area < area2)
            {
                contour.Clear();
                contour.AddRange(contour2);
            }
        }
        ContourPlate plate = new ContourPlate();
        for (int i = 0; i < contour.Count; i++)
        {
            Point contourPoint = contour[i] as Point;
            // The third outline point is pulled 30 back along the direction.
            if (i == 2)
            {
                direction.Normalize(30);
                contourPoint = new Point(contourPoint.X - direction.X, contourPoint.Y - direction.Y, contourPoint.Z - direction.Z);
            }
            plate.AddContourPoint(new ContourPoint(contourPoint, null));
        }
        // The thickness text is aDepth + 0.26 written with the current culture, with one looked-up
        // substring replaced by another.
        string profile = (aDepth + 0.26).ToString();
        profile = profile.Replace(StringLookup.ata(19303), StringLookup.ata(19301));
        plate.Profile.ProfileString = profile;
        plate.Position.Depth = Position.DepthEnum.MIDDLE;
        plate.Position.Plane = Position.PlaneEnum.MIDDLE;
        // Collected for CutWithPlates in the caller's list.
        aPlates.Add(plate);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CalculateCutPoint
    //  - finds the point where the cut starts
    //-----------------------------------------------------------------------------
    private void CalculateCutPoint(ref Point aResult, Point aLow, Point aHigh, Vector aDirection, Part aSecond, Point aPosition, int aLocation)
    {
        // Start point of a plate recess on the line through the position along the direction.
        // Locations 0, 1 and 2 intersect it with a horizontal plane at the lower crossing's Z,
        // their mid Z or the upper crossing's Z; location 3 takes the highest crossing with the
        // second part along a line reaching past its bounds. Other locations leave aResult
        // unchanged.
        GeometricPlane plane = null;
        Line line = new Line(aPosition, aDirection);
        switch (aLocation)
        {
            case 0:
                CreateHorizontalPlane(ref plane, aLow);
                aResult = Intersection.LineToPlane(line, plane);
                return;
            case 1:
                Point middle = new Point(aLow);
                middle.Z = (aLow.Z + aHigh.Z) / 2;
                CreateHorizontalPlane(ref plane, middle);
                aResult = Intersection.LineToPlane(line, plane);
                return;
            case 2:
                CreateHorizontalPlane(ref plane, aHigh);
                aResult = Intersection.LineToPlane(line, plane);
                return;
            case 3:
                Solid solid = aSecond.GetSolid();
                // Bounding box diagonal plus 10, so the probe reaches past the solid from any
                // point inside its box.
                double reach = Distance.PointToPoint(solid.MinimumPoint, solid.MaximumPoint);
                reach += 10;
                Vector backward = new Vector(aDirection);
                backward.Normalize(-reach);
                Vector forward = new Vector(aDirection);
                forward.Normalize(reach);
                Point lineStart = new Point(aPosition.X + backward.X, aPosition.Y + backward.Y, aPosition.Z + backward.Z);
                Point lineEnd = new Point(aPosition.X + forward.X, aPosition.Y + forward.Y, aPosition.Z + forward.Z);
                ArrayList crossings = solid.Intersect(lineStart, lineEnd);
                Point highest = null;
                GetHighestPoint(ref highest, crossings);
                aResult = new Point(highest);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Returns the point with the largest Z, ties keeping the earlier one; an empty list leaves
    /// aResult as passed in.
    /// </summary>
    private void GetHighestPoint(ref Point aResult, ArrayList aPoints)
    {
        for (int i = 0; i < aPoints.Count; i++)
        {
            Point current = aPoints[i] as Point;
            if (i == 0)
            {
                aResult = current;
            }
            if (aResult.Z < current.Z)
            {
                aResult = current;
            }
        }
    }

    /// <summary>
    /// Plane through the given point spanned by local X and Y, so horizontal in the current plane.
    /// </summary>
    private void CreateHorizontalPlane(ref GeometricPlane aPlane, Point aOrigin)
    {
        aPlane = new GeometricPlane(aOrigin, new Vector(100, 0, 0), new Vector(0, 100, 0));
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CollectCutPositions
    //  - collects the calculated positions of the selected type
    //-----------------------------------------------------------------------------
    private void CollectCutPositions(ref ArrayList aPositions, int aType)
    {
        // Appends the positions chosen by aType: 1 all, 2 the middle, 3 the ends, 4 the inner
        // positions, 5 and 6 the free lists. Unlike the placement methods, any other value adds
        // nothing.
        switch (aType)
        {
            case 1:
                aPositions.AddRange(CdblPointList);
                return;
            case 2:
                aPositions.Add(CdblInterPoint);
                return;
            case 3:
                aPositions.AddRange(CdblEndList);
                return;
            case 4:
                aPositions.AddRange(CdblInnerList);
                return;
            case 5:
                aPositions.AddRange(CdblFreeList1);
                return;
            case 6:
                aPositions.AddRange(CdblFreeList2);
                return;
            default:
                return;
        }
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CreateContourCut
    //  - cuts a stepped contour into the second part
    //-----------------------------------------------------------------------------
    private void CreateContourCut(Point aPosition, double aLevel, double aCutLevel, double aWidth, double aHeight, double aLeftWidth, double aRightWidth, double aDepth, Part aSecond, bool aTopSide, int aLocation, ArrayList aIntersections)
    {
        // Cuts a stepped recess: a stem aWidth wide from aLevel to the cut level plus aHeight, and
        // a head from the cut level to aHeight beyond it, reaching aLeftWidth and aRightWidth from
        // the position. Example with width 200, left and right 300 and height 200: the stem spans
        // X - 100 to X + 100 and the head X - 300 to X + 300. The plate sits in the middle of the
        // band from 0.26 outside the face to aDepth inside.
        Point lowerPoint = new Point(aPosition);
        Point upperPoint = new Point(aPosition);
        Solid solid = aSecond.GetSolid();
        double outerY = solid.MaximumPoint.Y + 0.26;
        double innerY = solid.MaximumPoint.Y - aDepth;
        if (!aTopSide)
        {
            outerY = solid.MinimumPoint.Y - 0.26;
            innerY = solid.MinimumPoint.Y + aDepth;
        }
        double middleY = (outerY + innerY) / 2;
        // Location 3 measures the cut level from the highest crossing of the vertical line; other
        // locations use it as an absolute Z.
        if (aLocation == 3)
        {
            double maxZ = 0;
            GetMaxZ(ref maxZ, aIntersections);
            lowerPoint.Z = aLevel;
            upperPoint.Z = maxZ - aCutLevel;
        }
        else
        {
            lowerPoint.Z = aLevel;
            upperPoint.Z = aCutLevel;
        }
        lowerPoint.Y = middleY;
        upperPoint.Y = middleY;
        double halfWidth = aWidth / 2;
        Point p1 = new Point(lowerPoint);
        p1.X -= halfWidth;
        Point p8 = new Point(lowerPoint);
        p8.X += halfWidth;
        Point p4 = new Point(upperPoint);
        p4.X -= aLeftWidth;
        Point p5 = new Point(upperPoint);
        p5.X += aRightWidth;
        Point p3 = new Point(p4);
        p3.Z += aHeight;
        Point p6 = new Point(p5);
        p6.Z += aHeight;
        Point p2 = new Point(p3);
        // p2 lands at X - halfWidth, the same X as p1, and p7 at X + halfWidth, the same as p8, so
        // the stem's sides are straight.
        p2.X += aLeftWidth - halfWidth;
        Point p7 = new Point(p6);
        p7.X -= aRightWidth - halfWidth;
        ContourPlate plate = new ContourPlate();
        plate.AddContourPoint(new ContourPoint(p1, null));
        plate.AddContourPoint(new ContourPoint(p2, null));
        plate.AddContourPoint(new ContourPoint(p3, null));
        plate.AddContourPoint(new ContourPoint(p4, null));
        plate.AddContourPoint(new ContourPoint(p5, null));
        plate.AddContourPoint(new ContourPoint(p6, null));
        plate.AddContourPoint(new ContourPoint(p7, null));
        plate.AddContourPoint(new ContourPoint(p8, null));
        plate.Position.Plane = Position.PlaneEnum.MIDDLE;
        plate.Position.Depth = Position.DepthEnum.MIDDLE;
        // Profile text is a looked-up prefix followed by the thickness aDepth + 0.26, with the
        // same substring replacement as the other cut profiles.
        string profile = StringLookup.ata(19291) + (aDepth + 0.26).ToString();
        profile = profile.Replace(StringLookup.ata(19303), StringLookup.ata(19301));
        plate.Profile.ProfileString = profile;
        pelnovel.Model.PartCut(aSecond, plate);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CreateBeamCut
    //  - cuts a rectangular recess into the second part
    //-----------------------------------------------------------------------------
    private void CreateBeamCut(Point aPosition, double aLevel, double aCutLevel, double aLeftWidth, double aRightWidth, double aDepth, Part aSecond, bool aTopSide, int aLocation, ArrayList aIntersections)
    {
        // Cuts a rectangular recess with a beam from aLevel to the cut level at the position, left
        // plus right width wide and aDepth + 0.26 deep, centred in the band from 0.26 outside the
        // face to aDepth inside. Example: left 100, right 100 and depth 100 give a 200 by 100.26
        // profile centred 49.87 inside the face.
        Point lowerPoint = new Point(aPosition);
        Point upperPoint = new Point(aPosition);
        Solid solid = aSecond.GetSolid();
        if (aLocation == 3)
        {
            double maxZ = 0;
            GetMaxZ(ref maxZ, aIntersections);
            lowerPoint.Z = aLevel;
            upperPoint.Z = maxZ - aCutLevel;
        }
        else
        {
            lowerPoint.Z = aLevel;
            upperPoint.Z = aCutLevel;
        }
        double outerY = solid.MaximumPoint.Y + 0.26;
        double innerY = solid.MaximumPoint.Y - aDepth;
        if (!aTopSide)
        {
            outerY = solid.MinimumPoint.Y - 0.26;
            innerY = solid.MinimumPoint.Y + aDepth;
        }
        double middleY = (outerY + innerY) / 2;
        lowerPoint.Y = middleY;
        upperPoint.Y = middleY;
        // Shifting by (left - right) / 2 lets each side reach its own width from the position.
        // Example: 150 and 50 move the centre 50 toward -X, so the cut spans X - 150 to X + 50.
        double shiftX = aLeftWidth - aRightWidth;
        shiftX /= 2;
        lowerPoint.X -= shiftX;
        upperPoint.X -= shiftX;
        Beam cutBeam = new Beam(lowerPoint, upperPoint);
        // Width text, a looked-up separator, then height text, all passed through the same
        // substring replacement.
        string profile = (aRightWidth + aLeftWidth).ToString() + StringLookup.ata(19294) + (aDepth + 0.26).ToString();
        profile = profile.Replace(StringLookup.ata(19303), StringLookup.ata(19301));
        cutBeam.Profile.ProfileString = profile;
        cutBeam.Position.Depth = Position.DepthEnum.MIDDLE;
        cutBeam.Position.Plane = Position.PlaneEnum.MIDDLE;
        pelnovel.Model.PartCut(aSecond, cutBeam);
    }

    /// <summary>
    /// Largest Z among the points; an empty list leaves aMaxZ unchanged, which is 0 as the callers
    /// pass it.
    /// </summary>
    private void GetMaxZ(ref double aMaxZ, ArrayList aPoints)
    {
        for (int i = 0; i < aPoints.Count; i++)
        {
            Point current = aPoints[i] as Point;
            if (i == 0)
            {
                aMaxZ = current.Z;
            }
            if (aMaxZ < current.Z)
            {
                aMaxZ = current.Z;
            }
        }
    }

    /// <summary>
    /// Cut level per location: 0 the lower crossing's Z less the offset, 1 their mid Z less it, 2
    /// the upper crossing's Z less it, 3 the offset itself, later read as a depth below the highest
    /// crossing. Other values leave aLevel unchanged. Example: lower Z -200, offset 300 and
    /// location 0 give -500.
    /// </summary>
    private void CalculateCutLevel(ref double aLevel, Point aLow, Point aHigh, int aLocation, double aOffset)
    {
        switch (aLocation)
        {
            case 0:
                aLevel = aLow.Z - aOffset;
                break;
            case 1:
                aLevel = (aLow.Z + aHigh.Z) / 2 - aOffset;
                break;
            case 2:
                aLevel = aHigh.Z - aOffset;
                break;
            case 3:
                aLevel = aOffset;
                break;
        }
    }

    /// <summary>
    /// Orders two pairs independently: afterwards aPoint1 is at least as high as aPoint2 and
    /// aPoint3 at least as high as aPoint4. The pairs are not compared with each other.
    /// </summary>
    private void SortPointsByZ(ref Point aPoint1, ref Point aPoint2, ref Point aPoint3, ref Point aPoint4)
    {
        if (aPoint1.Z < aPoint2.Z)
        {
            Point temp = new Point(aPoint1);
            aPoint1 = aPoint2;
            aPoint2 = temp;
        }
        if (aPoint3.Z < aPoint4.Z)
        {
            Point temp = new Point(aPoint4);
            aPoint4 = aPoint3;
            aPoint3 = temp;
        }
    }

    /// <summary>
    /// Copies of the points with the smallest and largest X, ties keeping the earlier point. Both
    /// start from the first point only when both are passed in as null, and both stay null for an
    /// empty list.
    /// </summary>
    private void GetExtremePointsX(ArrayList aPoints, ref Point aMinPoint, ref Point aMaxPoint)
    {
        for (int i = 0; i < aPoints.Count; i++)
        {
            Point current = aPoints[i] as Point;
            if (aMinPoint == null && aMaxPoint == null)
            {
                aMinPoint = new Point(current);
                aMaxPoint = new Point(current);
            }
            else
            {
                if (aMinPoint.X > current.X)
                {
                    aMinPoint = new Point(current);
                }
                if (aMaxPoint.X < current.X)
                {
                    aMaxPoint = new Point(current);
                }
            }
        }
    }

    /// <summary>
    /// Returns 5 / sin(angle) for an angle in radians. Example: 90 degrees gives 5 and 30 degrees
    /// gives 10. Exactly 0 or 180 degrees return 5 instead of dividing by a zero sine.
    /// </summary>
    private double CalculateEdgeExtension(double aAngle)
    {
        double angleDeg = aAngle * Constants.RAD_TO_DEG;
        if (angleDeg == 0 || aAngle * Constants.RAD_TO_DEG == 180)
        {
            return 5;
        }
        return 5 / Math.Sin(aAngle);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: CollectSliceIntersections
    //  - intersects the solid with horizontal lines over the given height
    //-----------------------------------------------------------------------------
    private void CollectSliceIntersections(ref ArrayList aResult, double aLevel, double aHeight, Solid aSolid)
    {
        // Collects crossings of lines along X at Z 0 with the solid at six Y levels in a band
        // aHeight deep below aLevel: 0.26 below aLevel, four steps of aHeight / 5, and 0.26 above
        // the band's bottom. Example: aLevel 100 and height 20 give Y 99.74, 96, 92, 88, 84 and
        // 80.26. Each line runs 5 past the solid's X bounds.
        ArrayList crossings = new ArrayList();
        double step = aHeight / 5;
        for (int i = 0; i < 5; i++)
        {
            if (i == 0)
            {
                crossings = aSolid.Intersect(new Point(aSolid.MinimumPoint.X - 5, aLevel - 0.26, 0), new Point(aSolid.MaximumPoint.X + 5, aLevel - 0.26, 0));
            }
            else
            {
                crossings = aSolid.Intersect(new Point(aSolid.MinimumPoint.X - 5, aLevel - i * step, 0), new Point(aSolid.MaximumPoint.X + 5, aLevel - i * step, 0));
            }
            aResult.AddRange(crossings);
            crossings = new ArrayList();
        }
        crossings = aSolid.Intersect(new Point(aSolid.MinimumPoint.X - 5, aLevel - aHeight + 0.26, 0), new Point(aSolid.MaximumPoint.X + 5, aLevel - aHeight + 0.26, 0));
        aResult.AddRange(crossings);
    }

    /// <summary>
    /// Index of the last point with Z below 0, or 0 when there is none.
    /// </summary>
    private int FindLastNegativeZIndex(ArrayList aPoints)
    {
        int index = 0;
        for (int i = 0; i < aPoints.Count; i++)
        {
            Point current = aPoints[i] as Point;
            if (current.Z < 0)
            {
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// Cuts the part with a contour plate on the given outline, aHeight + aExtra thick and centred
    /// on it; the thickness text is written with a culture named by a lookup entry.
    /// </summary>
    private void CutWithContour(ArrayList aPoints, Part aSecond, double aHeight, double aExtra)
    {
        ContourPlate plate = new ContourPlate();
        for (int i = 0; i < aPoints.Count; i++)
        {
            Point current = aPoints[i] as Point;
            plate.AddContourPoint(new ContourPoint(current, null));
        }
        plate.Position.Depth = Position.DepthEnum.MIDDLE;
        plate.Profile.ProfileString = (aHeight + aExtra).ToString(new CultureInfo(StringLookup.ata(19292)));
        pelnovel.Model.PartCut(aSecond, plate);
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: ComputeArea
    // PARAMETER LIST: list of points (XZ polygon)
    // RETURN VALUE: area of the polygon
    //-----------------------------------------------------------------------------
    public double ComputeArea(ref ArrayList aList)
    {
        // Same X-Z shoelace area as CalculateFaceArea; ApplyCutPlanes uses it to choose between
        // the two contour windings.
        double dblArea = 0;
        for (int i = 0; i < aList.Count; i++)
        {
            int next = (i + 1) % aList.Count;
            dblArea += (aList[i] as Point).X * (aList[next] as Point).Z;
            dblArea -= (aList[i] as Point).Z * (aList[next] as Point).X;
        }
        dblArea = dblArea / 2;
        if (dblArea < 0.0)
        {
            return -dblArea;
        }
        return dblArea;
    }

    //-----------------------------------------------------------------------------
    // FUNCTION NAME: DeleteHelperBeams
    //  - removes the helper beams from the model
    //-----------------------------------------------------------------------------
    public void DeleteHelperBeams()
    {
        // Must run last: the placement steps re-select these helper beams. After a failed step
        // some of them may not have been made.
        CmlcCentralLine?.Delete();
        CsecondMarker?.Delete();
        CreferenceMarker?.Delete();
    }
}
