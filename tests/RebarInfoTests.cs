using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RebarInfo = pelnovel.RebarInfo;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Xunit;

namespace GarraVio.Tests
{
    // Bending schedules of bars given by their axis points, size 20 (diameter d = 20), bends of
    // inner radius R = 40. A schedule gives outer dimensions: a leg reaches the outer face of a
    // bend up to 90 degrees (d / 2 past the axis corner) and of a sharper bend (R + d past the
    // point where the axis starts to bend).
    public class RebarInfoTests
    {
        private static T Bar<T>(double radius, params double[] xyz) where T : Reinforcement, new()
        {
            ArrayList points = new ArrayList();
            for (int i = 0; i < xyz.Length; i += 3)
                points.Add(new Point(xyz[i], xyz[i + 1], xyz[i + 2]));
            return new T { Size = "20", RadiusValues = new ArrayList { radius }, Polygon = new Polygon { Points = points } };
        }

        private static RebarHookData Hook(double radius)
        {
            return new RebarHookData { Shape = RebarHookData.RebarHookShapeEnum.CUSTOM_HOOK, Angle = 135, Radius = radius, Length = 100 };
        }

        private static double[] Lengths(RebarInfo info)
        {
            return info.Select(s => s.Length).ToArray();
        }

        [Fact]
        public void LBarGivesOuterLegLengthsAndItsBend()
        {
            Model.Reset();
            RebarInfo info = new RebarInfo(Bar<SingleRebar>(40, 0, 0, 0, 1000, 0, 0, 1000, 500, 0), 0);

            // 1000 + d / 2 and 500 + d / 2.
            Assert.Equal(new[] { 1010.0, 510.0 }, Lengths(info));
            Assert.Equal(90, info.BendingYAngles[1], 6);
            // With its first leg towards -Y, the first frame still runs along that leg.
            RebarInfo turned = new RebarInfo(Bar<SingleRebar>(40, 0, 0, 0, 0, -1000, 0, 500, -1000, 0), 0);
            Assert.Equal(new[] { 0.0, 90 }, turned.BendingYAngles.Select(a => Math.Round(a, 6)));
        }

        [Fact]
        public void UWithHooksMergesEachHookIntoOneLegAndOneBend()
        {
            Model.Reset();
            SingleRebar bar = Bar<SingleRebar>(40, 0, 1000, 0, 0, 0, 0, 600, 0, 0, 600, 1000, 0);
            bar.StartHook = Hook(40);
            bar.EndHook = Hook(40);

            RebarInfo info = new RebarInfo(bar, 0);

            // Hooks: 100 straight + R + d. Legs: 1000 + R + d + d / 2. Bottom: 600 + d.
            Assert.Equal(new[] { 160.0, 1070.0, 620.0, 1070.0, 160.0 }, Lengths(info));
            Assert.Equal(new[] { 135.0, 90, 90, 135 }, info.BendingYAngles.Skip(1).Select(a => Math.Round(a, 6)));
        }

        [Fact]
        public void ReverseGivesTheScheduleBackwards()
        {
            // A V with a sharp bend and a hook of radius 30 at its start only.
            Model.Reset();
            SingleRebar bar = Bar<SingleRebar>(40, 0, 0, 0, 1000, 0, 0, 0, 300, 0);
            bar.StartHook = Hook(30);
            RebarInfo forward = new RebarInfo(bar, 0);
            RebarInfo info = new RebarInfo(bar, 0);

            info.Reverse();

            Assert.Equal(150, forward[0].Length);
            Assert.Equal(Lengths(forward).Reverse(), Lengths(info));
            Assert.Equal(Enumerable.Reverse(forward.BendingYAngles), info.BendingYAngles);
            Assert.Equal(Enumerable.Reverse(forward.RotationXAngles), info.RotationXAngles);
            Assert.Equal(new[] { 40.0, 30 }, info.Geometry.BendingRadiuses.Cast<double>());
            Assert.Equal(30, info.Geometry.EndHook.Radius);
        }

        [Fact]
        public void StraightBarWithTwoHooksMeasuresTheMiddleToTheHooksOuterFaces()
        {
            Model.Reset();
            SingleRebar bar = Bar<SingleRebar>(40, 0, 0, 0, 1000, 0, 0);
            bar.StartHook = Hook(40);
            bar.EndHook = Hook(40);

            RebarInfo info = new RebarInfo(bar, 0);

            // 1000 + 2 (R + d), found by bisection to within 0.1, then + d as every leg.
            Assert.Equal(3, info.Count);
            Assert.InRange(info[1].Length, 1139.8, 1140);
        }

        [Fact]
        public void SpiralCircleGroupCollapsesIntoOneSegment()
        {
            // Radius 200, spacing 100, 1000 high: 10 turns.
            Model.Reset();
            List<double> xyz = new List<double>();
            for (int i = 0; i <= 120; i++)
                xyz.AddRange(new[] { 200 * Math.Cos(i * Math.PI / 6), 200 * Math.Sin(i * Math.PI / 6), i * 100 / 12.0 });
            CircleRebarGroup group = Bar<CircleRebarGroup>(200, xyz.ToArray());
            group.StirrupType = CircleRebarGroup.CircleRebarGroupStirrupTypeEnum.STIRRUP_TYPE_SPIRAL;
            group.Spacings = new ArrayList { 100.0 };

            RebarInfo info = new RebarInfo(group, 0);

            Assert.Single(info);
            Assert.Equal(10 * 2 * Math.PI * 200, info[0].Length, 6);
            Assert.Equal(3600, info.BendingYAngles.Last(), 6);
        }
    }
}
