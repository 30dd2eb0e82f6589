/*
 * Builds line segments between 2D points so that every point ends up with at least one edge. Each
 * round scans every ordered pair and takes the shortest one where at least one end is not yet in
 * the output list, appends both ends as consecutive entries and raises both points' edge counts.
 * Rounds repeat until MinEdgesEach finds no point with zero edges. For points A(0,0), B(1,0) and
 * C(5,0), round one picks A-B and round two picks B-C, giving A, B, B, C.
 */
using System.Collections.Generic;
using UnityEngine;



public static class GenerateEdges
{
    public static List<Vector2> genEdges(Vector2[] verticies)
    {
        List<Vector2> verts = new List<Vector2>();
        Point[] points = new Point[verticies.Length];
        for(int i = 0; i < points.Length; i++)
        {
            points[i] = new Point(verticies[i]);

        }
        int count = 0;
        while (!AllLinked(points))
        {
            // Sentinel edge whose length is larger than any real pair, so the first candidate pair
            // always replaces it.
            Edge minEdge = new Edge(Vector2.zero, new Vector2(int.MaxValue, int.MaxValue));
            int minI = 0;
            int minJ = 0;
            for(int i = 0; i < verticies.Length; i++)
            {
                for(int j = 0; j < verticies.Length; j++)
                {
                    if(j!= i)
                    {
                        // Membership is tested by position, so identical input positions count as
                        // one point; a pair whose two ends are both already in the output is
                        // skipped.
                        if(!verts.Contains(points[i].pos) || !verts.Contains(points[j].pos))
                        {
                            if(Vector2.Distance(verticies[i],verticies[j])< minEdge.distance)
                            {
                                minEdge = new Edge(verticies[i], verticies[j]);
                                minI = i;
                                minJ = j;
                            }
                        }
                    }
                }
            }
            points[minI].EdgeCount++;
            points[minJ].EdgeCount++;
            // These positions equal verticies[minI] and verticies[minJ], so each pair of entries
            // is one edge.
            verts.Add(minEdge.point1.pos);
            verts.Add(minEdge.point2.pos);
            count++;
        }
        
        return verts;
    }
    //returns how many edges the point with the fewest number of edges has
    public static int MinEdgesEach(Point[] points)
    {
        // Reads points[0], so the array must hold at least one point.
        int min = points[0].EdgeCount;
        for (int i = 1; i < points.Length; i++)
            min = Mathf.Min(min, points[i].EdgeCount);

        return min;
    }

    //returns if all verticies have an edge attached
    public static bool AllLinked(Point[] points)
    {
        return MinEdgesEach(points) != 0;
    }
}
/// <summary>
/// Holds a candidate pair; its distance is computed once in the constructor, and its points are new
/// Point objects, separate from the counted ones.
/// </summary>
public class Edge
{
    public float distance { get; }
    public Point point1 { get; }
    public Point point2 { get; }
    public Edge(Vector2 p1, Vector2 p2)
    {

        point1 = new Point(p1);
        point2 = new Point(p2);
        distance = Vector2.Distance(p1, p2);
    }

}
public class Point
{
    public int EdgeCount;
    public Vector2 pos;
    public Point(Vector2 pos)
    {
        EdgeCount = 0;
        this.pos = pos;
    }
}
