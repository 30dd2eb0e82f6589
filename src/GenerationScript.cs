/*
 * Runs in Awake, so the stars exist before other scripts' Start methods run. Places numberOfStars
 * stars at random spots within 90% of PlayMapSize in each direction, and creates a marker for each
 * on the map panel, scaled from play space to panel space. The marker positions go to
 * GenerateEdges.genEdges, and each returned pair becomes one line. Four 5-unit-thick box colliders
 * on boundsParent then wall in the play area at ±PlayMapSize.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerationScript : MonoBehaviour
{
    public int numberOfStars;

    public GameObject[] mapStars;

    public GameObject boundsParent;
    public GameObject StarPanel;

    public GameObject mapStarPrefab;
    public GameObject StarPrefab;
    public GameObject linePrefab;
    public Transform StarsTransform;

    public Vector2 StarPanelSizing;
    public Vector2 PlayMapSize;
    


    private void Awake()
    {
        mapStars = new GameObject[numberOfStars];
        Vector2[] locs = new Vector2[numberOfStars];
        for (int i = 0; i < numberOfStars; i++)
        {
            GameObject newPlayStar = Instantiate(StarPrefab);
            // Random.Range with floats includes both ends, so stars stay within ±0.9 ×
            // PlayMapSize.
            newPlayStar.transform.position = new Vector3(Random.Range(-0.9f, 0.9f)*PlayMapSize.x, Random.Range(-0.9f, 0.9f)*PlayMapSize.y, 10);
            Vector3 pos = newPlayStar.transform.position;

            
            GameObject mapStar = Instantiate(mapStarPrefab, StarPanel.transform);
            // Maps ±PlayMapSize onto ±StarPanelSizing/2: with PlayMapSize.x 100 and
            // StarPanelSizing.x 200, a star at x 50 gets marker x 50 × 200 / 100 / 2 = 50.
            mapStar.transform.localPosition = new Vector3(pos.x*StarPanelSizing.x/PlayMapSize.x/2, pos.y*StarPanelSizing.y/PlayMapSize.y/2, 0);
            // HookScript uses this link to recolor the marker once the star is collected.
            newPlayStar.GetComponent<StarScript>().mapStarLink = mapStar;
            mapStars[i] = mapStar;
            // Edges are built from marker positions in panel space, not from play positions.
            locs[i] = new Vector2(mapStar.transform.localPosition.x, mapStar.transform.localPosition.y);
        }

        List<Vector2> lines = GenerateEdges.genEdges(locs);
        // Draws one line for each edge: entries i and i+1 of each pair.
        for (int i = 0; i < lines.Count-1; i += 2)
        {
            LineRenderer lineRenderer = Instantiate(linePrefab, StarsTransform).GetComponent<LineRenderer>();
            lineRenderer.SetPosition(0, lines[i]);
            lineRenderer.SetPosition(1, lines[i+1]);
        }


        // Each side wall is centered on its edge and spans the full 2 × PlayMapSize.y height; top
        // and bottom span the full width.
        BoxCollider2D leftBound = boundsParent.AddComponent<BoxCollider2D>();
        leftBound.offset = new Vector2(-PlayMapSize.x, 0);
        leftBound.size = new Vector2(5, PlayMapSize.y*2);

        BoxCollider2D rightBound = boundsParent.AddComponent<BoxCollider2D>();
        rightBound.offset = new Vector2(PlayMapSize.x, 0);
        rightBound.size = new Vector2(5, PlayMapSize.y*2);

        BoxCollider2D topBound = boundsParent.AddComponent<BoxCollider2D>();
        topBound.offset = new Vector2(0, PlayMapSize.y);
        topBound.size = new Vector2(PlayMapSize.x*2, 5);

        BoxCollider2D bottomBound = boundsParent.AddComponent<BoxCollider2D>();
        bottomBound.offset = new Vector2(0, -PlayMapSize.y);
        bottomBound.size = new Vector2(PlayMapSize.x*2, 5);

    }

}
