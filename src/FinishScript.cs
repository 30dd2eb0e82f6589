/*
 * Ends the level once the player has no stars left. HookScript calls CheckFinish after each pull;
 * once finished, Update brightens the material's "WaterColor" every frame until finishTimer runs
 * out, then loads scene 3 and restores the color saved at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using static UnityEngine.Rendering.DebugUI;
public class FinishScript : MonoBehaviour
{
    public Player player;
    public bool finished;
    public float finishTimer;
    public float Shining;
    public float ShiningStack;
    public Material mat;
    public Color startColor;
    public void Start()
    {
        startColor = mat.GetColor("WaterColor");
    }
    public void CheckFinish()
    {
        if(player.StarsCount==0)
        {
            finished = true;
        }
    }
    private void Update()
    {
        if(finished)
        {
            if(finishTimer>0)
            {
                finishTimer -= Time.deltaTime;
                // The exponent grows by Shining each frame and multiplies the already brightened
                // color, so growth compounds: with Shining 0.01, frame ten alone scales by 2^0.1,
                // about 1.07.
                ShiningStack += Shining;
                float intensity = Mathf.Pow(2f, ShiningStack);
                var col = mat.GetColor("WaterColor");
                var newCol = new Color(col.r * intensity, col.g * intensity, col.b * intensity);
                mat.SetColor("WaterColor",newCol);
                
            }
            else
            {
                SceneManager.LoadScene(3);
                // Restores the color read at Start, because the material otherwise keeps the
                // brightened color.
                mat.SetColor("WaterColor", startColor);
            }
        }
    }

}
