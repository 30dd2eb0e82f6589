/*
 * Turns a UI arrow toward the nearest remaining star in the Player's stars array. The nearest star
 * is searched for only when a frame counter reaches 60 × timer_seconds, while the arrow's angle
 * toward the current choice is recomputed every frame. Empty slots in the array, left by stars
 * that were pulled, are skipped.
 */
using UnityEngine;

public class CompasScript : MonoBehaviour
{
    Player player;
    /// <summary>
    /// Starts high so the first Update searches at once, as long as 60 × timer_seconds stays at or
    /// below 10001.
    /// </summary>
    int timer = 10000;
    public float timer_seconds;
    public float angleInDegrees;
    public GameObject closest;
    public GameObject UI_Arrow;
    void Start()
    {
        player = GetComponent<Player>();
    }

    
    void Update()
    {
        Vector2 me = new Vector2(transform.position.x, transform.position.y);
        
        // Counts frames, not seconds; the factor 60 matches the target frame rate Player sets, so
        // timer_seconds 0.5 searches every 30 frames.
        timer++;
        //update the direction of the compas
        if (timer >= 60 * timer_seconds)
        {
            // Slot 0 seeds the minimum; if it is empty, float.MaxValue lets any later star replace
            // it, and if every slot is empty closest stays null and the arrow keeps its last
            // angle.
            closest = player.stars[0];
            float minDist = 0;
            if(closest!= null)
            {
                minDist = Vector2.Distance(me, new Vector2(closest.transform.position.x, closest.transform.position.y));
            }
            else
            {
                minDist = float.MaxValue;
            }
            for(int i = 1; i < player.stars.Length; i++)
            {
                GameObject star = player.stars[i];
                if(star != null)
                {
                    float distance = Vector2.Distance(me, new Vector2(star.transform.position.x, star.transform.position.y));
                    if (distance < minDist)
                    {
                        minDist = distance;
                        closest = star;
                    }
                }
                
            }
            timer = 0;
        }
        //update the angle to the target
        if (closest != null)
        {
            // Angle from straight up to the star, counterclockwise positive: a star directly to
            // the left gives 90 degrees.
            angleInDegrees = Vector2.SignedAngle(Vector2.up, new Vector2(closest.transform.position.x - me.x, closest.transform.position.y - me.y));
        }
        UI_Arrow.transform.rotation = Quaternion.Euler(0, 0, angleInDegrees);
    }
}
