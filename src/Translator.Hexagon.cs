using System;
using Unity.Collections;
using Unity.Mathematics;
using static Unity.Mathematics.math;

namespace Fennelia.Grid
{
    public partial struct Translator
    {
        /// <summary>
        /// sqrt(3)/2, the ratio of a regular hexagon's inner radius (centre to edge) to its outer
        /// radius (centre to corner).
        /// </summary>
        const float Pythagorean_Approx = 0.8660254f;

        //The hexagon radius with which each hex as it's base radius,
        //should be multiplied by 2, to get the actual diameter
        const float HEXAGON_RADIUS_OUTER = 0.615f;

        //The hexagon radius with which each hex minus 2 corners
        //should be multiplied by 2, to get the actual width of the hex
        const float HEXAGON_RADIUS_INNER = HEXAGON_RADIUS_OUTER * Pythagorean_Approx;

        //The distance between hexagon points, best used with hexagons out of which their bottom & top
        //2 corners are removed
        public const float HEXAGON_DIAMETER_INNER = HEXAGON_RADIUS_INNER * 2;

        /// <summary>
        /// Corners run clockwise from the top (+z) corner; neighbour and random-spot code pair
        /// corner i with corner i+1, wrapping 5 back to 0.
        /// </summary>
        static readonly byte hexagonCornerCount = 6;
        static readonly float3 hexagonCorner0 = new float3(0, 0, HEXAGON_RADIUS_OUTER);
        static readonly float3 hexagonCorner1 = new float3(HEXAGON_RADIUS_INNER, 0, HEXAGON_RADIUS_OUTER / 2);
        static readonly float3 hexagonCorner2 = new float3(HEXAGON_RADIUS_INNER, 0, -HEXAGON_RADIUS_OUTER / 2);
        static readonly float3 hexagonCorner3 = new float3(0, 0, -HEXAGON_RADIUS_OUTER);
        static readonly float3 hexagonCorner4 = new float3( -HEXAGON_RADIUS_INNER, 0,  -HEXAGON_RADIUS_OUTER / 2);
        static readonly float3 hexagonCorner5 = new float3( -HEXAGON_RADIUS_INNER, 0, HEXAGON_RADIUS_OUTER / 2);

        /// <summary>
        /// Six neighbours per hexagon, the same count that GetDiagonalNeighbor and
        /// diagonalNeighborCount reuse for hexagons.
        /// </summary>
        static readonly byte hexagonNeighborCount = 6;

        static readonly float hexagonElevationStep = 0.25f;


        /// <summary>
        /// Row spacing here is 3 * outer radius, twice the 1.5 * outer radius used by
        /// HexagonPointToWorld, so this is not an exact inverse of that method; the lean must be
        /// removed first when the world position was leaned.
        /// </summary>
        int2 HexagonWorldToPoint(float3 world, bool removeLean)
        {
            if (removeLean)
                world = RemoveHexagonLean(world);

            float x = world.x / (HEXAGON_DIAMETER_INNER), z = world.z / (HEXAGON_RADIUS_OUTER * 3);
            float3 cube = new float3(x, x, -x); //q, q, -q
            cube.y -= z;
            cube.z -= z;

            // The rounded row is taken before the column so the odd-row half shift can depend on
            // it.
            float y = round(-cube.z - cube.y);

            //adds +half if position.y isn't equal, which is the easiest way to test this without trigonometry
            float half = 0.5f * (y % 2);
            // For negative rows y % 2 is -1, so the shift flips sign there.
            cube.x -= half;

            //as per wikipedia, since r is always 0
            return int2((int)round(cube.x), (int)y) - offset;
        }
        /// <summary>
        /// Odd rows sit half a cell right: for point.y = 3 the x term is 3 * 0.5 - 1 = 0.5 cells,
        /// for even rows it is 0.
        /// </summary>
        float3 HexagonPointToWorld(float2 point, int elevation, bool applyLean)
        {
            point += offset;

            float x = (point.x + (point.y * 0.5f - (int)(point.y / 2))) * HEXAGON_DIAMETER_INNER,
                y = elevationStep * elevation,
                z = point.y * (HEXAGON_RADIUS_OUTER * 1.5f);
            // Lean shifts z by half the height, so higher cells are drawn further back in the
            // slanted view.
            if (!applyLean)
                return new float3(x, y, z);
            return ApplyHexagonLean(new float3(x, y, z));
        }
        float3 ApplyHexagonLean(float3 original, float magnitude = 1)
        {
            return new float3(original.x, original.y, original.z + (original.y * 0.5f * magnitude));
        }
        float3 RemoveHexagonLean(float3 original, float magnitude = 1)
        {
            return new float3(original.x, original.y, original.z - (original.y * 0.5f * magnitude));
        }
        /// <summary>
        /// distanceFromCenter and strength scale a point on the hexagon's outline: 0 lands on the
        /// centre, 1 on the edge, larger values outside the cell.
        /// </summary>
        float3 HexagonPointToRandomWorld(int2 point, int elevation, float strength, float distanceFromCenter)
        {
            //Get a random section of the hexagon, in the form of a corner & adjecent corner
            //then get a random position in between both corners
            //if distance is greater than 0, choose a point in between
            int section = (int)(random.NextFloat() * hexagonCornerCount);
            float3 corner1 = HexagonGetWorldSpaceCorner(section),
                corner2 = HexagonGetWorldSpaceCorner(section + 1 >= hexagonCornerCount ? 0 : section + 1);
            float3 position = lerp(corner1, corner2, random.NextFloat());

            float distance = lerp(distanceFromCenter, distanceFromCenter + strength, random.NextFloat());
            return HexagonPointToWorld(point, elevation, true) + lerp(float3.zero, position, distance);
        }
        /// <summary>
        /// Odd rows hold one cell fewer because they are shifted half a cell right.
        /// </summary>
        bool HexagonIsWithinMap(int2 point)
        {
            // A negative odd row gives -1 here and takes size.x - 1, but point.y >= 0 rejects it
            // anyway.
            int rowWidth = point.y % 2 == 0 ? size.x : size.x - 1;
            return point.x >= 0 && point.x < rowWidth && point.y >= 0 && point.y < size.y;
        }
        float3 HexagonGetWorldSpaceCorner(int index)
        {
            switch (index)
            {
                case 0: return hexagonCorner0;
                case 1: return hexagonCorner1;
                case 2: return hexagonCorner2;
                case 3: return hexagonCorner3;
                case 4: return hexagonCorner4;
                case 5: return hexagonCorner5;
                default: throw new IndexOutOfRangeException($"A hexagon only has 6 corners (index was {index})");
            }   
        }
        /// <summary>
        /// Index 0 is up-right, then clockwise; the x shift of diagonal neighbours depends on
        /// whether the row is odd, since odd rows are shifted right.
        /// </summary>
        int2 HexagonGetNeighbor(int2 point, int index)
        {
            int rowShift = point.y % 2 == 0 ? 0 : 1;
            switch (index)
            {
                case 0: return new int2(point.x + rowShift, point.y + 1);
                case 1: return new int2(point.x + 1, point.y);
                case 2: return new int2(point.x + rowShift, point.y - 1);
                case 3: return new int2(point.x + rowShift - 1, point.y - 1);
                case 4: return new int2(point.x - 1, point.y);
                case 5: return new int2(point.x + rowShift - 1, point.y + 1);
                default: throw new IndexOutOfRangeException($"A hexagon only has 6 neighbors (index was {index})");
            }
        }
        /// <summary>
        /// The array must hold every in-map cell of the ring area, at most 3r(r+1)+1 entries
        /// (radius 2 gives 19); length counts only the written cells.
        /// </summary>
        void HexagonPointsInCircle(int2 point, int radius, NativeArray<int2> array, out int length)
        {
            //credits: https://www.redblobgames.com/grids/hexagons/#rings

            int centerHorizontal = point.x - (point.y - (point.y&1)) / 2;
            int centerDepth = point.y;
            
            length = 0;

            for (int x = -radius; x <= radius; x++)
            {
                // Limits the second cube axis so that the third axis, -x-y, also stays within the
                // radius, giving a hexagon rather than a rhombus.
                int r1 = Math.Max(-radius, -x - radius),
                    r2 = Math.Min(radius, -x + radius);
                
                for (int y = r1; y <= r2; y++)
                {
                    int q = x, r = -x - y;

                    q += centerHorizontal; r += centerDepth;
                    var newPoint = new int2(q + (r - (r&1)) / 2, r);

                    //discards anything out of bounds
                    if (HexagonIsWithinMap(newPoint))
                        array[length++] = newPoint;
                }
            }
        }
        /// <summary>
        /// The array needs HexagonDistance(start, end) + 1 slots; start == end would divide by zero
        /// here, which PointsInLine avoids by returning before the call.
        /// </summary>
        void HexagonPointsInLine(int2 start, int2 end, NativeArray<int2> array, out int length)
        {
            //credits: https://www.redblobgames.com/grids/hexagons/#line-drawing
            length = HexagonDistance(start, end);
            float3 worldStart = HexagonPointToWorld(start, 0, false),
                worldEnd = HexagonPointToWorld(end, 0, false);

            // Samples distance + 1 evenly spaced centres along the straight segment and snaps each
            // one to a cell; the lean is left off on both sides so they match.
            for (int i = 0; i <= length; i++)
            {
                float3 world = lerp(worldStart, worldEnd, 1.0f / length * i);
                array[i] = HexagonWorldToPoint(world, false);
            }

            // Turns the step count into the number of written points.
            length += 1;
        }
        static int HexagonDistance(int2 a, int2 b)
        {
            //optimised Hexagon distance formula, swapped deltaX/Y
            int deltaX = b.x - a.x, deltaY = b.y - a.y;
            int dx = Math.Abs(deltaX), dy = Math.Abs(deltaY);

            // Whether the diagonal moves help depends on the direction in x and on the starting
            // row's parity, since odd rows are shifted right.
            if ((deltaX < 0) ^ ((a.y&1) == 1))
                dx = Math.Max(0, dx - ((dy+1)/2));
            else
                dx = Math.Max(0, dx - (dy/2));

            // Example: (0,0) to (2,2) gives dx = max(0, 2 - 1) = 1, dy = 2, distance 3.
            return dx + dy;
        }
    }
}
