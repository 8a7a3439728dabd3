/*
 * Maps square-grid cells to world positions and back. A cell's centre sits at its integer
 * coordinate plus offset on the x/z plane, elevation raises y by elevationStep, and the optional
 * lean pushes z forward by 0.75 of the height; SquareWorldToPoint removes that same lean before
 * rounding. Corner, neighbour, circle, line and distance helpers are reached through the type
 * switches in Translator. Circle and line write into a NativeArray owned by the caller, who must
 * size it, and report how many entries were filled.
 */
using System;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;
using static Unity.Mathematics.math;

namespace Fennelia.Grid
{
    public partial struct Translator
    {
        static readonly byte squareCornerCount = 4;
        /// <summary>
        /// Each corner is ±0.5 from the centre, so a cell spans exactly one unit, matching the
        /// rounding in SquareWorldToPoint.
        /// </summary>
        static readonly float3 squareCorner0 = new float3(-0.5f, 0, -0.5f);
        static readonly float3 squareCorner1 = new float3(-0.5f, 0, 0.5f);
        static readonly float3 squareCorner2 = new float3(0.5f, 0, 0.5f);
        static readonly float3 squareCorner3 = new float3(0.5f, 0, -0.5f);

        static readonly byte squareNeighborCount = 4;

        static readonly byte squareDiagonalNeighborCount = 8;

        /// <summary>
        /// This is used through the elevationStep property only when no positive custom step is
        /// set.
        /// </summary>
        static readonly float squareElevationStep = 0.2f;

        int2 SquareWorldToPoint(float3 world, bool removeLean)
        {
            if (removeLean)
                world = RemoveSquareLean(world);
                
            // Rounding to the nearest integer undoes SquarePointToWorld, which adds offset, so
            // each cell owns the half-unit square around its centre.
            return new int2((int)round(world.x - offset.x), (int)round(world.z - offset.y));
        }
        float3 SquarePointToWorld(float2 point, int elevation, bool applyLean)
        {
            float x = point.x + this.offset.x, y = elevationStep * elevation, z = point.y + this.offset.y;
            if (!applyLean)
                return new float3(x, y, z);
            return ApplySquareLean(new float3(x, y, z));
        }
        float3 ApplySquareLean(float3 original, float magnitude = 1)
        {
            // With the default 0.2 step, elevation 2 gives y 0.4 and shifts z by 0.3.
            // RemoveSquareLean is the exact inverse only when both use the same magnitude.
            return new float3(original.x, original.y, original.z + (original.y * 0.75f * magnitude));
        }
        float3 RemoveSquareLean(float3 original, float magnitude = 1)
        {
            return new float3(original.x, original.y, original.z - (original.y * 0.75f * magnitude));
        }
        float3 SquarePointToRandomWorld(int2 point, int elevation, float strength, float distanceFromCenter)
        {
            // Each axis gets its own random size and sign: (distanceFromCenter + rand·range)·±0.5.
            // For strength 1 and distance 0.5, the range is 0.5, so each axis moves 0.25 to 0.5
            // units.
            float biasedRange = clamp(strength - distanceFromCenter, 0, 2);

            return SquarePointToWorld(point, elevation, true) +
                new float3((distanceFromCenter + random.NextFloat() * biasedRange) * (random.NextBool() ? -0.5f : 0.5f), 0,
                (distanceFromCenter + random.NextFloat() * biasedRange) * (random.NextBool() ? -0.5f : 0.5f));
        }
        bool SquareIsWithinMap(int2 point)
        {
            return point.x >= 0 && point.x < size.x && point.y >= 0 && point.y < size.y;
        }
        float3 SquareGetWorldSpaceCorner(int index)
        {
            switch (index)
            {
                // Walking the indices 0 to 3 gives (+,-), (-,-), (-,+), (+,+), a continuous loop
                // around the cell.
                case 0: return squareCorner3;
                case 3: return squareCorner2;
                case 2: return squareCorner1;
                case 1: return squareCorner0;
                default: throw new IndexOutOfRangeException($"A square only has 4 corners (index was {index})");
            }
        }
        int2 SquareGetNeighbor(int2 point, int index)
        {
            switch (index)
            {
                // The four neighbours run y-1, x+1, y+1, x-1. Neighbour k here equals diagonal
                // neighbour 2k in SquareGetDiagonalNeighbor.
                case 0: return new int2(point.x, point.y - 1);
                case 1: return new int2(point.x + 1, point.y);
                case 2: return new int2(point.x, point.y + 1);
                case 3: return new int2(point.x - 1, point.y);
                default: throw new IndexOutOfRangeException($"A square only has 4 neighbours (index was {index})");
            }
        }
        int2 SquareGetDiagonalNeighbor(int2 point, int index)
        {
            switch (index)
            //diagonal-including index
            {
                case 0: return new int2(point.x, point.y - 1);
                case 1: return new int2(point.x + 1, point.y - 1);
                case 2: return new int2(point.x + 1, point.y);
                case 3: return new int2(point.x + 1, point.y + 1);
                case 4: return new int2(point.x, point.y + 1);
                case 5: return new int2(point.x - 1, point.y + 1);
                case 6: return new int2(point.x - 1, point.y);
                case 7: return new int2(point.x - 1, point.y - 1);
                default: throw new IndexOutOfRangeException($"A square only has 8 neighbours (diagonals included) (index was {index})");
            }
        }
        void SquarePointsInCircle(int2 point, int radius, NativeArray<int2> array, out int length)
        {
            int yBottom = point.y - radius, yTop = point.y + radius;
            int radiusSquared = (radius * radius);
            
            length = 0;

            for (int y = yBottom; y <= yTop; y++)
            {
                int xLeft = point.x - radius, xRight = point.x + radius;
                for (int x = xLeft; x <= xRight; x++)
                {
                    // The test uses squared Euclidean distance, inclusive, so radius 1 yields 5
                    // cells, not 9. A negative radius runs no loop and length stays 0.
                    if ((x - point.x) * (x -point.x) + (y - point.y) * (y -point.y) > radiusSquared)
                        continue;

                    var newPoint = new int2(x, y);
                    // Skipped cells still leave the array needing room for up to (2r+1)² entries.
                    if (SquareIsWithinMap(newPoint))
                        array[length++] = newPoint;
                }                
            }
        }
        
        static void SquarePointsInLine(int2 start, int2 end, NativeArray<int2> array, out int length)
        {
            //Bresenham's Line, credits: https://stackoverflow.com/questions/11678693/all-cases-covered-bresenhams-line-algorithm
            int x = start.x, y = start.y;
            length = 0;

            // dx1/dy1 make the diagonal step, and dx2/dy2 make the straight step along the longer
            // axis.
            int w = end.x - start.x, h = end.y - start.y, dx1 = 0, dy1 = 0, dx2 = 0, dy2 = 0;
            if (w < 0) dx1 = -1; else if (w > 0) dx1 = 1;
            if (h < 0) dy1 = -1; else if (h > 0) dy1 = 1;
            if (w < 0) dx2 = -1; else if (w > 0) dx2 = 1;
            int longest = Math.Abs(w), shortest = Math.Abs(h);
            // When |w| equals |h|, the y-major branch runs, but shortest equals longest, so every
            // step is diagonal.
            if (!(longest > shortest))
            {
                longest = Math.Abs(h);
                shortest = Math.Abs(w);
                if (h < 0) dy2 = -1; else if (h > 0) dy2 = 1;
                dx2 = 0;
            }
            // Starting at half of longest centres the rounding. From (0,0) to (3,1), this writes
            // (0,0), (1,0), (2,1), (3,1).
            int numerator = longest >> 1;
            // longest+1 cells are written with no map-bounds check.
            for (int i = 0; i <= longest; i++)
            {
                array[i] = new int2(x, y);
                length += 1;

                numerator += shortest;
                if (numerator >= longest)
                {
                    numerator -= longest;
                    x += dx1;
                    y += dy1;
                }
                else
                {
                    x += dx2;
                    y += dy2;
                }
            }
        }
        static int SquareDistance(int2 a, int2 b)
        {
            // Chebyshev distance counts the steps needed when diagonal moves are allowed.
            return Math.Max(Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
        }
        static int SquareDistancePythagorean(int2 a, int2 b)
        {
            // For (0,0) to (1,1), √2 rounds up to 2, while SquareDistance gives 1.
            return Mathf.CeilToInt(Mathf.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y)));
        }
    }
}
