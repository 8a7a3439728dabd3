using System;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;
using static Unity.Mathematics.math;

namespace Fennelia.Grid
{
    //point = local-space grid coordinate
    //world = world-space position

    //or corner = a world space vector inside of a cell
    //or neighbor = a point inside of of a cell

    public enum TranslatorType : byte
    {
        Square,
        /// <summary>
        /// works with pointy-top hexagons
        /// </summary>
        Hexagon
    }
    /// <summary> Translates world <-> grid, point <-> array index </summary>
    public partial struct Translator
    {
        /// <summary> The random to apply stochastics </summary>
        public Unity.Mathematics.Random random;
        /// <summary> The type of the translator </summary>
        public TranslatorType type;
        /// <summary> The amount of elements in x and y axis </summary>
        public int2 size;
        /// <summary> The offset of the grid </summary>
        public int2 offset;
        /// <summary> Whether or not the lean of the grid shape should be left out </summary>
        public bool disableLean;

        /// <summary>
        /// Zero or less means no custom step is set, so the shape's default is used.
        /// </summary>
        float _customElevationStep;
        
        /// <summary> Converts a world space position to a local grid coordinate </summary>
        public int2 WorldToPoint(float3 world)
        {
            switch (type)
            {
                // Lean is removed on reading only while disableLean is false, matching
                // PointToWorld, which applies it under the same flag.
                case TranslatorType.Square: return SquareWorldToPoint(world, !this.disableLean);
                case TranslatorType.Hexagon: return HexagonWorldToPoint(world, !this.disableLean);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> Converts  a local grid coordinate to a world space position </summary>
        public float3 PointToWorld(float2 point, int elevation = 0)
        {
            switch (type)
            {
                case TranslatorType.Square: return SquarePointToWorld(point, elevation, !this.disableLean);
                case TranslatorType.Hexagon: return HexagonPointToWorld(point, elevation, !this.disableLean);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> Get A random position within the cell, with the strength applied and elevation where the maximum value is equal to "center + strength", <br /> center is a value from 0 - 2, where 0 is the center of the cell and 2 is at nearly the edge of the cell</summary>
        public float3 PointToRandomWorld(int2 point, float strength, float distanceFromCenter, int elevation = 0)
        {
            switch (type)
            {
                case TranslatorType.Square: return SquarePointToRandomWorld(point, elevation, strength, distanceFromCenter);
                case TranslatorType.Hexagon: return HexagonPointToRandomWorld(point, elevation, strength, distanceFromCenter);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> Detects whether or not the given point is within map boundaries </summary>
        public bool IsWithinMap(int2 point)
        {
            switch (type)
            {
                case TranslatorType.Square: return SquareIsWithinMap(point);
                case TranslatorType.Hexagon: return HexagonIsWithinMap(point);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> The amount of corners the given Shape has </summary>
        public byte cornerCount
        {
            get
            {
                switch (type)
                {
                    case TranslatorType.Square: return squareCornerCount;
                    case TranslatorType.Hexagon: return hexagonCornerCount;
                    default: throw new NotImplementedException($"{this.type}");
                }
            }
        }
        /// <summary> Obtain a corner of the cell shape, relative to the cell center </summary>
        public float3 GetWorldSpaceCorner(int index)
        {
            switch (type)
            {
                case TranslatorType.Square: return SquareGetWorldSpaceCorner(index);
                case TranslatorType.Hexagon: return HexagonGetWorldSpaceCorner(index);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> The amount of neighbors the given Shape has </summary>
        public byte neighborCount
        {
            get
            {
                switch (type)
                {
                    case TranslatorType.Square: return squareNeighborCount;
                    case TranslatorType.Hexagon: return hexagonNeighborCount;
                    default: throw new NotImplementedException($"{this.type}");
                }
            }
        }
        /// <summary> Get the neighbor of a given point </summary>
        public int2 GetNeighbor(int2 point, int index)
        {
            switch (type)
            {
                case TranslatorType.Square: return SquareGetNeighbor(point, index);
                case TranslatorType.Hexagon: return HexagonGetNeighbor(point, index);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> The amount of neighbors the given Shape has </summary>
        public byte diagonalNeighborCount
        {
            get
            {
                switch (type)
                {
                    case TranslatorType.Square: return squareDiagonalNeighborCount;
                    //does not exist for hexagons, the regular neighbor count is used instead
                    case TranslatorType.Hexagon: return hexagonNeighborCount;
                    default: throw new NotImplementedException($"{this.type}");
                }
            }
        }
        /// <summary>
        /// If a custom elevation step higher than 0 is set, that one is used, <br />
        /// otherwise this is defined in this assembly as a constant variable <br />
        /// for both hexagons and squares </summary>
        public float elevationStep
        {
            get
            {
                // Setting 0 or a negative value goes back to the shape default.
                if (_customElevationStep > 0) return _customElevationStep;
                
                switch (type)
                {
                    case TranslatorType.Square: return squareElevationStep;
                    case TranslatorType.Hexagon: return hexagonElevationStep;
                    default: throw new NotImplementedException($"{this.type}");
                }
            }
            set { _customElevationStep = value; }
        }
        public float3 Lean(float3 original, float magnitude = 1)
        {
            switch (type)
            {
                case TranslatorType.Square: return ApplySquareLean(original, magnitude);
                case TranslatorType.Hexagon: return ApplyHexagonLean(original, magnitude);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary>
        /// Unlean always uses magnitude 1, so it only reverses Lean called with its default
        /// magnitude.
        /// </summary>
        public float3 Unlean(float3 leaned)
        {
            switch (type)
            {
                case TranslatorType.Square: return RemoveSquareLean(leaned);
                case TranslatorType.Hexagon: return RemoveHexagonLean(leaned);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> Get A diagonal-including neighbor of a specified index. </summary>
        public int2 GetDiagonalNeighbor(int2 point, int index)
        {
            switch (type)
            {
                case TranslatorType.Square: return SquareGetDiagonalNeighbor(point, index);
                // Hexagons have only 6 neighbours, so indices 6 and 7 throw here; callers should
                // loop up to diagonalNeighborCount.
                case TranslatorType.Hexagon:
                    //hexes aren't diagonal, but certain scripts don't have to linger as much for neighbor and diagonalNeighbor
                    return HexagonGetNeighbor(point, index);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> Get A diagonal-including neighbor of a specified index. </summary>
        public int2 GetDiagonalNeighbor(int index) => GetDiagonalNeighbor(Unity.Mathematics.int2.zero, index);
        /// <summary> Gets all of the points within a circle of a specified radius that lie within the map </summary>
        public void PointsInCircle(int2 point, int radius, NativeArray<int2> array, out int length)
        {
            switch (type)
            {
                case TranslatorType.Square: this.SquarePointsInCircle(point, radius, array, out length); break;
                case TranslatorType.Hexagon: this.HexagonPointsInCircle(point, radius, array, out length); break;
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> Gets all of the points in a line, dimensions are scratched to be either a full straight or horizontal/diagonal line </summary>
        public void PointsInLine(int2 start, int2 end, NativeArray<int2> array, out int length)
        {
            // A single point is a line of one cell; length counts every cell written.
            if (all(start == end))
            { array[0] = start; length = 1; return; }
            
            switch (type)
            {
                case TranslatorType.Square: SquarePointsInLine(start, end, array, out length); break;
                case TranslatorType.Hexagon: this.HexagonPointsInLine(start, end, array, out length); break;
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        public int Distance(int2 a, int2 b)
        {
            switch (type)
            {
                case TranslatorType.Square: return SquareDistance(a, b);
                case TranslatorType.Hexagon: return HexagonDistance(a, b);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary> Get the distance between 2 points, for squares by pythagoras theorem rounded up, for hexagons the regular hexagon distance </summary>
        public int DistancePythagorean(int2 a, int2 b)
        {
            switch (type)
            {
                case TranslatorType.Square: return SquareDistancePythagorean(a, b);
                case TranslatorType.Hexagon: return HexagonDistance(a, b);
                default: throw new NotImplementedException($"{this.type}");
            }
        }
        /// <summary>
        /// Points outside the map are clamped to the nearest edge cell, so they alias real indices
        /// instead of failing.
        /// </summary>
        public int PointToIndex(int x, int y)
            => clamp(x, 0, this.size.x - 1) + clamp(y, 0, this.size.y - 1) * this.size.x;
        public int2 IndexToPoint(int index)
        {
            // Negative indices give negative x and y, which the clamp pulls to 0.
            int x = index % size.x, y = index / size.x;
            return new int2(clamp(x, 0, size.x - 1), clamp(y, 0, size.y - 1));
        }
    }

}
