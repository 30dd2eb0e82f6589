/*
 * Checks that GenerateEdges.genEdges covers all five points and returns edge ends in flat pairs,
 * in the order asserted below.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void GenEdgesLinksEveryPointByNearestPairs()
    {
        var points = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(10, 0), new Vector2(10, 2), new Vector2(30, 5) };
        List<Vector2> ends = GenerateEdges.genEdges(points);
        Assert.All(points, p => Assert.Contains(p, ends));
        // Entries 2k and 2k+1 form one edge.
        var edges = Enumerable.Range(0, ends.Count / 2).Select(k => (ends[2 * k], ends[2 * k + 1])).ToList();
        // The pairs come shortest first: (0,0)-(1,0), (10,0)-(10,2), then (10,2) to (30,5), its nearest.
        Assert.Equal(new[] { (points[0], points[1]), (points[2], points[3]), (points[3], points[4]) }, edges);
    }
}
