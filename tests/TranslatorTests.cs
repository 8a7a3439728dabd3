/*
 * Tests the grid Translator on a fresh 10×10 map in the Square and Hexagon shapes. The first group
 * checks each main call with worked coordinates. The second checks the rules those calls rest on:
 * clamping, hexagon row parity, lean, map bounds and bad indices. Expected hexagon positions are
 * built from a row pitch and a column pitch, so each world value reads as a count of rows and
 * columns. Queries that fill a NativeArray are read back through Written, which keeps only the
 * reported length.
 */
using System;
using Fennelia.Grid;
using Unity.Collections;
using Unity.Mathematics;
using Xunit;

namespace Fennelia.Grid.Tests
{
    public class TranslatorTests
    {
        /// <summary>
        /// Row pitch of the hexagon grid is 1.5 times 0.615, about 0.9225 world units. 0.615 is
        /// also the centre-to-corner distance that GetWorldSpaceCorner is expected to give for
        /// corner 0.
        /// </summary>
        const float HexRow = 0.615f * 1.5f;
        /// <summary>
        /// A cell's x centre moves by this pitch per column. Odd rows sit half of it further along,
        /// as the 2.5-column position in the WorldToPoint test shows.
        /// </summary>
        const float HexColumn = Translator.HEXAGON_DIAMETER_INNER;

        /// <summary>
        /// Seed 1 makes the random draws of PointToRandomWorld repeat from run to run, so the
        /// spread tests give the same counts each time.
        /// </summary>
        static Translator Make(TranslatorType type)
            => new Translator { type = type, size = new int2(10, 10), random = new Unity.Mathematics.Random(1) };

        /// <summary>
        /// Compares each axis to 4 decimal places, since float sums such as 5 + 0.4 × 0.75 need not
        /// come out exact.
        /// </summary>
        static void Near(float3 expected, float3 actual)
        {
            Assert.Equal(expected.x, actual.x, 4);
            Assert.Equal(expected.y, actual.y, 4);
            Assert.Equal(expected.z, actual.z, 4);
        }

        // The main calls, one test each.

        [Fact]
        public void WorldToPoint_FindsTheCellOfAWorldPosition()
        {
            // Square cells are one unit wide with centres on whole numbers, and world z carries
            // the grid y. So x 3.2 and z 4.4 fall in cell (3, 4).
            Assert.Equal(new int2(3, 4), Make(TranslatorType.Square).WorldToPoint(new float3(3.2f, 0, 4.4f)));
            // Row 3 is odd, so its centres sit half a column further in x. An x of 2.5 columns
            // therefore lies in column 2, not 3.
            Assert.Equal(new int2(2, 3), Make(TranslatorType.Hexagon).WorldToPoint(new float3(2.5f * HexColumn, 0, 3 * HexRow)));
        }

        [Fact]
        public void SquareOffset_ShiftsCellsOnceAndTheRoundTripHolds()
        {
            var square = Make(TranslatorType.Square);
            // With offset (2, 3), cell (0, 0) is expected at world (2, 0, 3). The round trip then
            // checks that WorldToPoint removes the offset exactly once.
            square.offset = new int2(2, 3);
            Near(new float3(2, 0, 3), square.PointToWorld(int2.zero));
            Assert.Equal(new int2(4, 5), square.WorldToPoint(square.PointToWorld(new int2(4, 5), 1)));
        }

        [Fact]
        public void PointToWorld_PlacesTheCellAtItsElevationAndLean()
        {
            // Elevation 2 times the square step 0.2 gives height 0.4. The lean adds 0.75 of that
            // height to z: 5 + 0.3.
            Near(new float3(4, 0.4f, 5 + 0.4f * 0.75f), Make(TranslatorType.Square).PointToWorld(new int2(4, 5), 2));
            // Hexagon step 0.25 times 2 gives height 0.5. The hexagon lean factor is 0.5, so z
            // gains 0.25 over row 3's 3 × HexRow.
            Near(new float3(2.5f * HexColumn, 0.5f, 3 * HexRow + 0.5f * 0.5f), Make(TranslatorType.Hexagon).PointToWorld(new int2(2, 3), 2));
        }

        [Fact]
        public void PointToRandomWorld_StaysInTheBandAroundTheCentre()
        {
            var square = Make(TranslatorType.Square);
            var hexagon = Make(TranslatorType.Hexagon);
            float3 squareCentre = square.PointToWorld(new int2(4, 4)), hexagonCentre = hexagon.PointToWorld(new int2(4, 4));
            for (int i = 0; i < 200; i++)
            {
                float3 spot = square.PointToRandomWorld(new int2(4, 4), 1, 0.5f);
                // With arguments 1 and 0.5, each axis must lie 0.25 to 0.5 from the centre. That
                // forms a band around the centre, not the whole cell. The 1e-4 absorbs float
                // error.
                Assert.InRange(Math.Abs(spot.x - squareCentre.x), 0.25f - 1e-4f, 0.5f + 1e-4f);
                Assert.InRange(Math.Abs(spot.z - squareCentre.z), 0.25f - 1e-4f, 0.5f + 1e-4f);

                spot = hexagon.PointToRandomWorld(new int2(4, 4), 0.5f, 0.5f);
                float distance = MathF.Sqrt((spot.x - hexagonCentre.x) * (spot.x - hexagonCentre.x) + (spot.z - hexagonCentre.z) * (spot.z - hexagonCentre.z));
                // The lower bound is half of the inner radius HexColumn / 2. The upper bound is
                // the corner radius 0.615, so spots may reach into the corners but never past
                // them.
                Assert.InRange(distance, 0.5f * HexColumn / 2 - 1e-4f, 0.615f + 1e-4f);
            }
        }

        [Fact]
        public void HexagonRandomSpots_SpreadEvenlyOverTheSixSections()
        {
            var hexagon = Make(TranslatorType.Hexagon);
            float3 centre = hexagon.PointToWorld(new int2(4, 4));
            var counts = new int[6];
            for (int i = 0; i < 6000; i++)
            {
                float3 spot = hexagon.PointToRandomWorld(new int2(4, 4), 0.5f, 0.5f);
                // Atan2(x, z) measures the angle from +z toward +x, so 0° points at corner 0 and
                // 60° at corner 1. Adding 360 and taking the remainder maps the angle into 0 to
                // 360. Dividing by 60 then picks one of six sections between neighbouring corners.
                float degrees = MathF.Atan2(spot.x - centre.x, spot.z - centre.z) * 180 / MathF.PI;
                counts[(int)((degrees + 360) % 360 / 60)]++;
            }
            foreach (int count in counts)
                Assert.InRange(count / 6000f, 0.13f, 0.20f);
        }

        [Fact]
        public void IsWithinMap_AcceptsOnlyCellsOfTheMap()
        {
            foreach (var type in new[] { TranslatorType.Square, TranslatorType.Hexagon })
            {
                var translator = Make(type);
                // (9, 8) is the last column of an even row. -1 and 10 lie one step outside the 0
                // to 9 range on each axis.
                Assert.True(translator.IsWithinMap(new int2(9, 8)));
                Assert.False(translator.IsWithinMap(new int2(-1, 0)));
                Assert.False(translator.IsWithinMap(new int2(0, 10)));
            }
        }

        [Fact]
        public void GetWorldSpaceCorner_GivesTheShapesCorners()
        {
            var square = Make(TranslatorType.Square);
            var hexagon = Make(TranslatorType.Hexagon);
            Assert.Equal(4, square.cornerCount);
            // Square corners sit half a unit from the centre on both axes, starting at (+x, -z)
            // and going on to (-x, -z).
            Near(new float3(0.5f, 0, -0.5f), square.GetWorldSpaceCorner(0));
            Near(new float3(-0.5f, 0, -0.5f), square.GetWorldSpaceCorner(1));
            Assert.Equal(6, hexagon.cornerCount);
            // Corner 0 points along +z at radius 0.615. Corner 1 is 60° on toward +x, at half the
            // inner diameter in x and half the radius in z.
            Near(new float3(0, 0, 0.615f), hexagon.GetWorldSpaceCorner(0));
            Near(new float3(HexColumn / 2, 0, 0.615f / 2), hexagon.GetWorldSpaceCorner(1));
        }

        [Fact]
        public void GetNeighbor_StepsToAnAdjacentCell()
        {
            var square = Make(TranslatorType.Square);
            var hexagon = Make(TranslatorType.Hexagon);
            Assert.Equal(4, square.neighborCount);
            // Square direction 1 steps in +x: (5, 5) to (6, 5).
            Assert.Equal(new int2(6, 5), square.GetNeighbor(new int2(5, 5), 1));
            Assert.Equal(6, hexagon.neighborCount);
            // Hexagon steps depend on row parity. From odd row 5, direction 0 goes up and right to
            // (6, 6). From even row 4, the opposite direction 3 goes down and left to (3, 3).
            Assert.Equal(new int2(6, 6), hexagon.GetNeighbor(new int2(5, 5), 0));
            Assert.Equal(new int2(3, 3), hexagon.GetNeighbor(new int2(4, 4), 3));
        }

        [Fact]
        public void GetDiagonalNeighbor_IncludesTheDiagonals()
        {
            var square = Make(TranslatorType.Square);
            var hexagon = Make(TranslatorType.Hexagon);
            Assert.Equal(8, square.diagonalNeighborCount);
            // The square's diagonal list has 8 entries. Index 3 is (+1, +1), giving (6, 6). The
            // one-argument overload returns the raw offset, which is (-1, -1) at index 7.
            Assert.Equal(new int2(6, 6), square.GetDiagonalNeighbor(new int2(5, 5), 3));
            Assert.Equal(new int2(-1, -1), square.GetDiagonalNeighbor(7));
            Assert.Equal(6, hexagon.diagonalNeighborCount);
            // The hexagon has no diagonals beyond its 6 neighbours. Index 4 from row 5 gives (4,
            // 5), one column to the left, and the raw offset at index 5 is (-1, 1).
            Assert.Equal(new int2(4, 5), hexagon.GetDiagonalNeighbor(new int2(5, 5), 4));
            Assert.Equal(new int2(-1, 1), hexagon.GetDiagonalNeighbor(5));
        }

        [Fact]
        public void ElevationStep_IsTheShapesDefaultUnlessSet()
        {
            var square = Make(TranslatorType.Square);
            // Unset, the step is the shape default: 0.2 for squares, 0.25 for hexagons.
            Assert.Equal(0.2f, square.elevationStep);
            Assert.Equal(0.25f, Make(TranslatorType.Hexagon).elevationStep);
            square.elevationStep = 0.5f;
            Assert.Equal(0.5f, square.elevationStep);
            // After setting 0.5, elevation 2 gives height 1. The 0.75 lean then adds 0.75 to z.
            Near(new float3(4, 1, 5 + 0.75f), square.PointToWorld(new int2(4, 5), 2));
        }

        [Fact]
        public void Lean_ShiftsBackByHeightAndUnleanUndoesIt()
        {
            var square = Make(TranslatorType.Square);
            var hexagon = Make(TranslatorType.Hexagon);
            // Lean adds y times the shape's factor to z and leaves y as it is: square 2 × 0.75 =
            // 1.5, hexagon 2 × 0.5 = 1. Unlean subtracts the same amount.
            Near(new float3(1, 2, 4.5f), square.Lean(new float3(1, 2, 3)));
            Near(new float3(1, 2, 3), square.Unlean(new float3(1, 2, 4.5f)));
            Near(new float3(1, 2, 4), hexagon.Lean(new float3(1, 2, 3)));
            Near(new float3(1, 2, 3), hexagon.Unlean(new float3(1, 2, 4)));
        }

        [Fact]
        public void PointsInCircle_GivesTheCellsWithinTheRadius()
        {
            var cells = new NativeArray<int2>(100, Allocator.Temp);
            Make(TranslatorType.Square).PointsInCircle(new int2(5, 5), 1, cells, out int length);
            // Radius 1 on squares keeps the centre and its four edge neighbours, 5 cells, while
            // the diagonal (6, 6) is left out.
            Assert.Equal(5, length);
            Assert.Contains(new int2(5, 4), Written(cells, length));
            Assert.DoesNotContain(new int2(6, 6), Written(cells, length));

            Make(TranslatorType.Hexagon).PointsInCircle(new int2(5, 5), 1, cells, out length);
            // Radius 1 on hexagons is the centre plus six neighbours. From odd row 5, the cells
            // above are (5, 6) and (6, 6), so (4, 6) lies outside.
            Assert.Equal(7, length);
            Assert.Contains(new int2(6, 6), Written(cells, length));
            Assert.DoesNotContain(new int2(4, 6), Written(cells, length));
        }

        [Fact]
        public void PointsInLine_GivesEveryCellFromStartToEnd()
        {
            var cells = new NativeArray<int2>(10, Allocator.Temp);
            Make(TranslatorType.Square).PointsInLine(new int2(0, 0), new int2(3, 1), cells, out int length);
            // Four cells, start and end included. x advances one column per cell and y steps up
            // halfway along.
            Assert.Equal(new[] { new int2(0, 0), new int2(1, 0), new int2(2, 1), new int2(3, 1) }, Written(cells, length));

            Make(TranslatorType.Hexagon).PointsInLine(new int2(0, 0), new int2(2, 2), cells, out length);
            // From even row 0, the upper-right neighbour keeps column 0, so the line runs through
            // (0, 1) and (1, 1) before reaching (2, 2).
            Assert.Equal(new[] { new int2(0, 0), new int2(0, 1), new int2(1, 1), new int2(2, 2) }, Written(cells, length));
        }

        [Fact]
        public void PointsInLine_FromACellToItself_IsThatOneCell()
        {
            foreach (var type in new[] { TranslatorType.Square, TranslatorType.Hexagon })
            {
                var cells = new NativeArray<int2>(10, Allocator.Temp);
                Make(type).PointsInLine(new int2(3, 3), new int2(3, 3), cells, out int length);
                // A line from a cell to itself gives exactly one cell.
                Assert.Equal(new[] { new int2(3, 3) }, Written(cells, length));
            }
        }

        [Fact]
        public void Distance_CountsStepsAndDistancePythagoreanRoundsUp()
        {
            var square = Make(TranslatorType.Square);
            var hexagon = Make(TranslatorType.Hexagon);
            // Square Distance gives 3 here, the larger of the axis differences 3 and 1.
            // DistancePythagorean rounds √10 ≈ 3.16 up to 4.
            Assert.Equal(3, square.Distance(new int2(0, 0), new int2(3, 1)));
            Assert.Equal(4, square.DistancePythagorean(new int2(0, 0), new int2(3, 1)));
            // Three hexagon steps, matching the four-cell line above. The rounded-up straight
            // distance is also 3.
            Assert.Equal(3, hexagon.Distance(new int2(0, 0), new int2(2, 2)));
            Assert.Equal(3, hexagon.DistancePythagorean(new int2(0, 0), new int2(2, 2)));
        }

        [Fact]
        public void PointToIndex_AndIndexToPoint_AreInverse()
        {
            var translator = Make(TranslatorType.Square);
            // The index is y × width + x: 4 × 10 + 3 = 43.
            Assert.Equal(43, translator.PointToIndex(3, 4));
            Assert.Equal(new int2(3, 4), translator.IndexToPoint(43));
        }

        // The rules those calls rest on.

        [Fact]
        public void DisableLean_LeavesTheLeanOffBothWays()
        {
            foreach (var type in new[] { TranslatorType.Square, TranslatorType.Hexagon })
            {
                var translator = Make(type);
                // With the lean off, elevation 10 must leave z where elevation 0 puts it.
                // WorldToPoint must then not remove a lean that was never added.
                translator.disableLean = true;
                var cell = new int2(4, 4);
                float3 world = translator.PointToWorld(cell, 10);
                Assert.Equal(translator.PointToWorld(cell).z, world.z, 4);
                Assert.Equal(cell, translator.WorldToPoint(world));
            }
        }

        [Fact]
        public void ElevationStep_OfZeroOrLess_GoesBackToTheDefault()
        {
            var translator = Make(TranslatorType.Square);
            // Zero and negative steps are not kept: reading back gives the square default 0.2 each
            // time.
            translator.elevationStep = 0;
            Assert.Equal(0.2f, translator.elevationStep);
            translator.elevationStep = -1;
            Assert.Equal(0.2f, translator.elevationStep);
        }

        [Fact]
        public void OutOfRangeIndices_Throw()
        {
            var square = Make(TranslatorType.Square);
            var hexagon = Make(TranslatorType.Hexagon);
            // One past the last valid index, and -1, must throw IndexOutOfRangeException rather
            // than wrap or clamp.
            Assert.Throws<IndexOutOfRangeException>(() => square.GetWorldSpaceCorner(4));
            Assert.Throws<IndexOutOfRangeException>(() => hexagon.GetWorldSpaceCorner(6));
            Assert.Throws<IndexOutOfRangeException>(() => square.GetNeighbor(int2.zero, 4));
            Assert.Throws<IndexOutOfRangeException>(() => hexagon.GetNeighbor(int2.zero, -1));
            Assert.Throws<IndexOutOfRangeException>(() => square.GetDiagonalNeighbor(8));
            Assert.Throws<IndexOutOfRangeException>(() => hexagon.GetDiagonalNeighbor(6));
        }

        [Fact]
        public void HexagonOddRows_HoldOneCellFewer()
        {
            var hexagon = Make(TranslatorType.Hexagon);
            // Odd rows hold columns 0 to 8 only, so (9, 2) is on the map but (9, 3) is not.
            Assert.True(hexagon.IsWithinMap(new int2(9, 2)));
            Assert.False(hexagon.IsWithinMap(new int2(9, 3)));
            Assert.True(hexagon.IsWithinMap(new int2(8, 3)));
        }

        [Fact]
        public void PointsInCircle_LeavesOffMapCellsOut()
        {
            var cells = new NativeArray<int2>(100, Allocator.Temp);
            Make(TranslatorType.Square).PointsInCircle(int2.zero, 1, cells, out int length);
            // From corner (0, 0), the neighbours with a negative coordinate are dropped. What is
            // left is the cell, then (1, 0), then (0, 1), in that order.
            Assert.Equal(new[] { new int2(0, 0), new int2(1, 0), new int2(0, 1) }, Written(cells, length));
            Make(TranslatorType.Hexagon).PointsInCircle(int2.zero, 1, cells, out length);
            // From even row 0, only the cell, (1, 0) and (0, 1) keep both coordinates at zero or
            // above, so 3 of 7 remain.
            Assert.Equal(3, length);
        }

        [Fact]
        public void PointToIndex_AndIndexToPoint_ClampToTheMap()
        {
            var translator = Make(TranslatorType.Square);
            // (12, -1) clamps to (9, 0), index 9. Index -5 splits into x -5 and y 0, and x clamps
            // to 0. Index 150 splits into x 0 and y 15, and only y is pulled back to 9, giving (0,
            // 9) rather than (9, 9).
            Assert.Equal(9, translator.PointToIndex(12, -1));
            Assert.Equal(new int2(0, 0), translator.IndexToPoint(-5));
            Assert.Equal(new int2(0, 9), translator.IndexToPoint(150));
        }

        [Fact]
        public void HexagonDistance_DependsOnTheStartingRowsParity()
        {
            var hexagon = Make(TranslatorType.Hexagon);
            // From even row 2, the upper-left (1, 3) is one step away and (3, 3) two. From odd row
            // 3 it is the other way round: (3, 4) is one step and (1, 4) two.
            Assert.Equal(2, hexagon.Distance(new int2(2, 2), new int2(3, 3)));
            Assert.Equal(1, hexagon.Distance(new int2(2, 2), new int2(1, 3)));
            Assert.Equal(1, hexagon.Distance(new int2(2, 3), new int2(3, 4)));
            Assert.Equal(2, hexagon.Distance(new int2(2, 3), new int2(1, 4)));
        }

        static int2[] Written(NativeArray<int2> cells, int length)
        {
            // Copies only the first length entries. The arrays are larger than what a query writes
            // and, when reused, can hold cells from an earlier query past that point.
            var written = new int2[length];
            for (int i = 0; i < length; i++)
                written[i] = cells[i];
            return written;
        }
    }
}
