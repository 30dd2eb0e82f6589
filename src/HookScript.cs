/*
 * Animates one pull of a star toward the player. Player.GeneratePull calls SetHook, which
 * reparents the star under the player and records its local offset. Update then shrinks that
 * offset linearly to zero over distance / 2 seconds, moving the star, hook sprite and line end
 * together. When the time is up, the star's map marker gets StarMat, the star is destroyed, the
 * player's StarsCount drops, FinishScript.CheckFinish runs and the hook destroys itself.
 */
using UnityEngine;

public class HookScript : MonoBehaviour
{
    public GameObject player;
    public LineRenderer hookLine;
   
    public Vector2 loc;
    public Vector2 current_loc;
    public GameObject hookSprite;

    public GameObject star;
    public float time;
    float current_time;
    public  Material StarMat;
    public FinishScript finisher;
    
    //update loc
    public void SetHook(GameObject star, float distance, GameObject player)
    {
        this.player = player;
        this.star = star;
        // After reparenting, the star's local position moves along with the player.
        star.transform.parent = player.transform;
        loc = new Vector2(star.transform.localPosition.x, star.transform.localPosition.y);
        // A star pulled from distance 6 takes 3 seconds.
        time = distance / 2;
        finisher = GameObject.FindGameObjectWithTag("Finisher").GetComponent<FinishScript>();
        int offset = 0;
        // Player sets x scale to -1 when moving left, which takes an extra -90 degrees here.
        if (player.transform.localScale.x == -1)
        {
            offset = -90;
        }
        //rotate hook sprite
        var c = GameObject.FindGameObjectWithTag("Center");
        var center = new Vector2(c.transform.position.x, c.transform.position.y);
        // Angle between the diagonal (1, 1) and the direction from the "Center" object to the
        // star.
        hookSprite.transform.rotation = Quaternion.Euler(0, 0, offset + 
            Vector2.SignedAngle(new Vector2(1, 1), new Vector2(star.transform.position.x-center.x, star.transform.position.y-center.y)));
    }

    private void Update()
    {
        if (star != null)
        {
            // Computed before current_time advances, so the first frame uses the full offset; with
            // time 3 and current_time 1.5 the star sits at half its offset.
            current_loc = ((time - current_time) / time) * (loc);
            current_time += Time.deltaTime;
            star.transform.localPosition = new Vector3(current_loc.x, current_loc.y, 10);
            hookSprite.transform.localPosition = new Vector3(current_loc.x, current_loc.y, 10);
            hookLine.SetPosition(1, current_loc);
            if (current_time > time)
            {
                star.GetComponent<StarScript>().mapStarLink.GetComponent<SpriteRenderer>().material = StarMat;
                Destroy(star);
                player.GetComponent<Player>().StarsCount--;
                finisher.CheckFinish();
                Destroy(this.gameObject);
            }
        }
      
    }
}
