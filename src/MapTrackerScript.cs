using UnityEngine;

/// <summary>
/// Moves the player icon on the map using the same scaling as the star markers.
/// </summary>
public class MapTrackerScript : MonoBehaviour
{
    public GenerationScript generation;
    Vector2 StarPanelSizing;
    Vector2 PlayMapSize;
    public GameObject PlayerIcon;
    // Start is called before the first frame update
    void Start()
    {
        // Copied in Start, after GenerationScript's Awake has run.
        StarPanelSizing = generation.StarPanelSizing;
        PlayMapSize = generation.PlayMapSize;
    }

    // Update is called once per frame
    void Update()
    {
        PlayerIcon.transform.localPosition = new Vector3(transform.position.x*StarPanelSizing.x/PlayMapSize.x/2, 
            transform.position.y*StarPanelSizing.y/PlayMapSize.y/2);
    }
}
