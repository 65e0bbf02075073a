/*
 * Builds formation positions by appending Points to a caller-owned list: one ring on a circle,
 * concentric rings filling a circle, or a square grid. The in-circle routine calls the on-circle
 * routine repeatedly at growing radii, so both share the list and its duplicate check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
    public static class ShapeMoveFunctions
    {
        public static void FillListWithPointsOnCircle(List<Point> listToFill, Point Origin, int Radius, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt RadiusOfPoints, int maximumPointsRequired, bool PruneDuplicates)
        {
            FInt circumference = Mat.PI * Radius * 2;
            FInt XPointSeparationAmount = circumference / RadiusOfPoints;

            // The point count is circumference divided by spacing, capped at the caller's limit;
            // e.g. radius 30 and spacing 10 give about 18.8 before the cap.
            if (XPointSeparationAmount.ToInt() > maximumPointsRequired)
                XPointSeparationAmount = maximumPointsRequired;

            FInt actualRadius = Radius;

            FInt angle;
            for (int i = 0; i < XPointSeparationAmount; i++)
            {
                // Spreads the points evenly across DegreesOfArc from angle zero; with 360 degrees
                // and 18 points each step is 20 degrees.
                angle = i * (DegreesOfArc / XPointSeparationAmount);
                Point p = Mat.GetPointFromCircleCenter(Origin, actualRadius, angle);

                if (PruneDuplicates)
                {
                    bool foundAMatch = false;
                    // Linear scan of the whole list, including points added before this call, so
                    // pruning can add fewer points than counted.
                    foreach (Point pp in listToFill)
                    {
                        if (pp.X == p.X && pp.Y == p.Y)
                        {
                            foundAMatch = true;
                            break;
                        }
                    }
                    if (foundAMatch)
                        continue;
                }
                listToFill.Add(p);
            }
        }
        public static void FillListWithPointsInCircle(List<Point> listToFill, Point Origin, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt NecessaryDistanceBetweenPoints, int ExactPointsRequired)
        {
            // Counted before Origin is added, so the first ring's count difference includes
            // Origin.
            int pointsleft = ExactPointsRequired - listToFill.Count;
            int startingIndex = listToFill.Count;

            listToFill.Add(Origin);

            // Rings sit at 3, 6, 9… times the spacing, and each ring is capped at the points still
            // needed.
            FInt currentRadius = NecessaryDistanceBetweenPoints * 3;

            while (pointsleft > 0)
            {
                FillListWithPointsOnCircle(listToFill, Origin, currentRadius.ToInt(), CentralDegreeOfArc, DegreesOfArc, NecessaryDistanceBetweenPoints, pointsleft, true);

                // A ring that adds nothing (all duplicates) would loop forever, so stop instead.
                if (startingIndex >= listToFill.Count)
                {
                    return;
                }
                pointsleft -= (listToFill.Count - startingIndex);
                startingIndex = listToFill.Count;

                currentRadius += NecessaryDistanceBetweenPoints * 3;
            }
        }

        public static void FillListWithPointsInSquare(List<Point> listToFill, Point Center, int ExactPointsRequired, int NecessaryDistanceBetweenPoints)
        {
            // Side is floor(sqrt(n))+1, so the grid always exceeds n; e.g. 10 gives side 4 and 16
            // points.
            int pointsOnSide = (int)Mat.Sqrt(ExactPointsRequired) + 1;
            int totalWidth = pointsOnSide * NecessaryDistanceBetweenPoints;
            int halfwidth;
            // An odd total width rounds the half width up.
            if (totalWidth % 2 == 1)
                halfwidth = (totalWidth / 2) + 1;
            else
                halfwidth = (totalWidth / 2);

            Point BottomCorner = new Point(Center.X - halfwidth, Center.Y - halfwidth);

            int xAmount;
            int yAmount;
            // Emits columns in order, walking y within each x.
            for (int x = 0; x < pointsOnSide; x++)
            {
                xAmount = x * NecessaryDistanceBetweenPoints;
                for (int y = 0; y < pointsOnSide; y++)
                {
                    yAmount = y * NecessaryDistanceBetweenPoints;

                    listToFill.Add(new Point(BottomCorner.X + xAmount, BottomCorner.Y + yAmount));
                }
            }
        }
    }
}
