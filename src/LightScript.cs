/*
 * Applies one color and one intensity to three assigned 2D lights, once at start.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class LightScript : MonoBehaviour
{
    public Color newColor;
    public float newIntensity;
    public Light2D light1;
    public Light2D light2;
    public Light2D light3;
    // Start is called before the first frame update
    void Start()
    {
        light1.color = newColor;
        light2.color = newColor;
        light3.color = newColor;
        light1.intensity = newIntensity;
        light2.intensity = newIntensity;
        light3.intensity = newIntensity;
    }
}
