/*
 * Builds named shapes as point offsets around (0,0) and keeps them in a static table keyed by
 * name. Fixed shapes are read from integer arrays by FromArray. The grid-wide cross and diagonal
 * shapes are generated from the grid's width and height. InitPatternsForGrid fills the table, and
 * it must run before Patterns is read, because Patterns stays null until then.
 */
using Engine;
using System;
using System.Collections.Generic;

namespace Collapsing
{
    /// <summary>
    /// A collection of points on a zero centered square grid
    /// </summary>
    public class GridPattern
    {
        public static bool Initialized = false;
        public static Dictionary<string, GridPattern> Patterns;

        public List<Point> Positions { get; set; }

        /// <summary>
        /// Every cell of 1 or more becomes a point, and the cell holding exactly 1 becomes the
        /// origin; if there are several 1s, the last one scanned wins. In SmallSquare the 1 sits at
        /// (1,1), so the nine points become offsets from (-1,-1) to (1,1), with the centre kept as
        /// (0,0).
        /// </summary>
        public static GridPattern FromArray(int[,] Pattern)
        {
            List<Point> rtnPattern = new List<Point>();
            List<Point> tmpPattern = new List<Point>();
            Point centerPoint = new Point();
            //create the temp pattern copy
            for (int x = 0; x < Pattern.GetLength(0); x++)
            {
                for (int y = 0; y < Pattern.GetLength(1); y++)
                {
                    if (Pattern[x, y] >= 1)
                    {
                        tmpPattern.Add(new Point(x, y));

                        if (Pattern[x, y] == 1)
                            centerPoint = new Point(x, y);
                    }
                }
            }

            //Normalize the pattern around 0,0
            foreach (var item in tmpPattern)
            {
                rtnPattern.Add(new Point(
                    item.X - centerPoint.X,
                    item.Y - centerPoint.Y)
                    );
            }

            return new GridPattern()
            {
                Positions = rtnPattern
            };
        }

        /// <summary>
        /// Stores the caller's list itself rather than a copy, so later edits to that list change
        /// this pattern.
        /// </summary>
        public static GridPattern FromPoints(List<Point> Positions)
        {
            return new GridPattern()
            {
                Positions = Positions
            };
        }

        /// <summary>
        /// Only the first call builds the table and later calls do nothing, so FullT and FullX keep
        /// the width and height passed on that first call.
        /// </summary>
        public static void InitPatternsForGrid(int width, int height)
        {
            if (!GridPattern.Initialized)
            {
                GridPattern.Initialized = true;
                GridPattern.Patterns = new Dictionary<string, GridPattern>();

                GridPattern.Patterns.Add("SmallSquare", GridPattern.FromArray(new int[,]
                {
                    {2,2,2},
                    {2,1,2},
                    {2,2,2}
                }));

                GridPattern.Patterns.Add("TwoSquare", GridPattern.FromArray(new int[5, 5]
                    {
                        { 2,2,2,2,2 },
                        { 2,2,2,2,2 },
                        { 2,2,1,2,2 },
                        { 2,2,2,2,2 },
                        { 2,2,2,2,2 }
                    }));

                GridPattern.Patterns.Add("ThreeSquare", GridPattern.FromArray(new int[7, 7]
                {
                    { 2,2,2,2,2,2,2 },
                    { 2,2,2,2,2,2,2 },
                    { 2,2,2,2,2,2,2 },
                    { 2,2,2,1,2,2,2 },
                    { 2,2,2,2,2,2,2 },
                    { 2,2,2,2,2,2,2 },
                    { 2,2,2,2,2,2,2 }
                }));

                GridPattern.Patterns.Add("SmallT", GridPattern.FromArray(new int[3, 3]
                    {
                        { 0,2,0 },
                        { 2,1,2 },
                        { 0,2,0 }
                    }));

                GridPattern.Patterns.Add("FullT", GridPattern.GenerateFullTGridPattern(width, height));

                GridPattern.Patterns.Add("FullX", GridPattern.GenerateFullXGridPattern(width, height));
            }
        }

        /// <summary>
        /// Makes four diagonal arms from the origin, leaving out the origin, with arm length set by
        /// the grid diagonal. A 5 by 5 grid gives sqrt(50) = 7.07, rounded up to 8, so i runs from
        /// 1 to 7 and the shape has 28 points.
        /// </summary>
        private static GridPattern GenerateFullXGridPattern(int gridWidth, int gridHeight)
        {
            var shape = new List<Point>();

            double length =Math.Sqrt(gridWidth * gridWidth + gridHeight * gridHeight);
            int longestLength = (int)Math.Ceiling(length);

            for (int i = 1; i < longestLength; i++)
            {
                shape.Add(new Point(i, i));
                shape.Add(new Point(-(i), i));
                shape.Add(new Point(-(i), -(i)));
                shape.Add(new Point(i, -(i)));
            }

            return FromPoints(shape);
        }


        /// <summary>
        /// The horizontal arms reach gridWidth - 1 cells each way and the vertical arms reach
        /// gridHeight - 1, with the origin left out. A 5 by 4 grid gives 8 + 6 = 14 points.
        /// </summary>
        private static GridPattern GenerateFullTGridPattern(int gridWidth, int gridHeight)
        {
            var shape = new List<Point>();

            for (int i = 1; i < gridWidth; i++)
            {
                shape.Add(new Point(i, 0));
                shape.Add(new Point(-(i), 0));
            }

            for (int i = 1; i < gridHeight; i++)
            {
                shape.Add(new Point(0, i));
                shape.Add(new Point(0, -(i)));
            }

            return FromPoints(shape);
        }
     
    }
}
