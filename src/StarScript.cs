/*
 * Each frame, sets a star sprite's opacity and its 2D light's outer radius from how near the
 * player is. The player is found by tag in Start, and Update relies on that lookup.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class StarScript : MonoBehaviour
{
    public GameObject mapStarLink;
    private GameObject player;
    public float Distance, MinDistance, MaxDistance, MaxShineIntensity, Intensity;
    public Light2D light;
    public int BaseValue;
    private SpriteRenderer sr;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        sr = this.gameObject.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Both x coordinates are halved, so horizontal gaps count half. For example, a star 4
        // units beside the player at the same height gives a Distance of 2.
        Distance = Vector2.Distance(new Vector2(transform.position.x / 2, transform.position.y), new Vector2(player.transform.position.x / 2, player.transform.position.y));
        if (Distance > MaxDistance) { Intensity = BaseValue; light.pointLightOuterRadius = 1.5f; } // Base Intensity
        else if (Distance < MinDistance) { Intensity = MaxShineIntensity; light.pointLightOuterRadius = 2.75f; } // Max Intensity
        else { Intensity = (MaxDistance - Distance) / MinDistance * BaseValue + BaseValue; light.pointLightOuterRadius = 2; } // Progression
        sr.color = new Color(1, 1, 1, Intensity / MaxShineIntensity);
    }
}
