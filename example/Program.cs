/*
 * Runs one 8×8 Translator for each value of TranslatorType and prints, for cell (3, 3), its world
 * position, the cell found back from that position, its neighbours, the cells within radius 1 and
 * the cells on a line to (6, 5). The circle and line queries write into one shared scratch array.
 * Each call reports through its out length how many leading entries it wrote, and only those are
 * printed.
 */
using System;
using Fennelia.Grid;
using Unity.Collections;
using Unity.Mathematics;

namespace Fennelia.Grid.Example
{
    /// <summary> Uses a Translator as a game script would, once for each grid shape. </summary>
    static class Program
    {
        static string Cell(int2 point) => $"({point.x}, {point.y})";

        static void Main()
        {
            // Enum.GetValues yields every declared shape, so a shape added to the enum is printed
            // here as well.
            foreach (TranslatorType type in Enum.GetValues(typeof(TranslatorType)))
            {
                var translator = new Translator { type = type, size = new int2(8, 8), random = new Unity.Mathematics.Random(7) };
                var cell = new int2(3, 3);

                float3 world = translator.PointToWorld(cell, 1);
                Console.WriteLine($"{type}: cell {Cell(cell)} lies at ({world.x:0.###}, {world.y:0.###}, {world.z:0.###})");
                Console.WriteLine($"  found back at {Cell(translator.WorldToPoint(world))}");

                Console.Write("  neighbours:");
                for (int i = 0; i < translator.neighborCount; i++)
                    Console.Write($" {Cell(translator.GetNeighbor(cell, i))}");
                Console.WriteLine();

                // The array holds width × height entries, 64 here. The line query reuses it, so
                // entries past the length it reports may still hold cells from the circle query.
                var cells = new NativeArray<int2>(translator.size.x * translator.size.y, Allocator.Temp);
                translator.PointsInCircle(cell, 1, cells, out int length);
                Console.Write("  within radius 1:");
                for (int i = 0; i < length; i++)
                    Console.Write($" {Cell(cells[i])}");
                Console.WriteLine();

                var target = new int2(6, 5);
                translator.PointsInLine(cell, target, cells, out length);
                Console.Write($"  line to {Cell(target)}:");
                for (int i = 0; i < length; i++)
                    Console.Write($" {Cell(cells[i])}");
                Console.WriteLine();
            }
        }
    }
}
