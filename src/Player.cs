/*
 * Moves the player from WASD or the gamepad stick with curve-eased acceleration and deceleration,
 * faces the sprite toward horizontal travel, and ranks concentration as Low, Medium or High
 * against concentrationHold. While High, each star closer than its MinDistance is handed to a new
 * hook and cleared from both star arrays, so it is pulled only once. The stars array, collected
 * from "Star"-tagged objects at Start, is also read by CompasScript, and HookScript decrements
 * StarsCount.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    private Rigidbody2D rb;
    public float speed;
    public float maxBonusSpeed;
    public int concentrationHold;
    public GameObject Hook;
    //for dev
    public string _;
    /// <summary>
    /// Parallel to starsScripts: index i in both refers to the same star, and a pulled star leaves
    /// null in both.
    /// </summary>
    public GameObject[] stars;
    public StarScript[] starsScripts;
    public float bonusSpeed;
    public float concentration;
    public float meditation;
    public int StarsCount;
    public Vector2 dirInput=Vector2.zero;
    public Vector2 currentDirection= Vector2.zero;
    public States Concentration;
    public float timeInDeceleration;
    public float timeInAcceleration;
    public AnimationCurve accelerationCurve;
    public AnimationCurve deaccelerationCurve;
    public float decelerationTime;
    public float accelerationTime;
    public float velocity;
    
    public enum States
    {
        Low,
        Medium,
        High
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;
        // Holds at 100 until SetDifficulty runs; if no "Difficulty" was saved, GetInt gives 0, and
        // any concentration of 30 or more then ranks High.
        concentrationHold = 100;
    }
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        stars = GameObject.FindGameObjectsWithTag("Star");
        starsScripts = new StarScript[stars.Length];
        for(int i = 0; i < stars.Length; i++)
        {
            starsScripts[i] = stars[i].GetComponent<StarScript>();
        }
        StarsCount = stars.Length;
        // Called by name after 1.5 seconds, so renaming SetDifficulty breaks this call.
        Invoke("SetDifficulty", 1.5f);
    }

    public void SetDifficulty()
    {
        concentrationHold = PlayerPrefs.GetInt("Difficulty");
    }
    void Update()
    {
        // meditation 50 with maxBonusSpeed 4 adds 2 to speed.
        bonusSpeed = (meditation / 100f) * maxBonusSpeed;
        dirInput = Vector2.zero;

        if(Gamepad.current != null)
        {
            dirInput = Gamepad.current.leftStick.ReadValue();
            // Normalizing turns any stick tilt into a full-length direction, so partial tilt does
            // not mean slower movement.
            dirInput.Normalize();
        }
        // Keyboard input replaces gamepad input when any key is down.
        if (Keyboard.current != null)
        {
            // Holding a key other than WASD also replaces the stick with zero input.
            if (Keyboard.current.anyKey.isPressed)
            {
                float h = 0;
                if (Keyboard.current.aKey.isPressed)
                {
                    // A wins over D and W over S; diagonals are normalized, so (1, 1) becomes
                    // about (0.71, 0.71).
                    h = -1;
                }
                else if (Keyboard.current.dKey.isPressed)
                {
                    h = 1;
                }


                float v = 0;
                if (Keyboard.current.wKey.isPressed)
                {
                    v = 1;
                }
                else if (Keyboard.current.sKey.isPressed)
                {
                    v = -1;
                }
                dirInput = new Vector2(h, v);
                dirInput.Normalize();
            }
        }
            
        //ACC/DCC
        if(dirInput != Vector2.zero)
        {
            timeInDeceleration = 0f;
            // With accelerationTime 0.5, after 0.25 seconds of input the curve is read at 0.5;
            // past accelerationTime velocity stays at 1.
            if (timeInAcceleration <= accelerationTime)
            {
                timeInAcceleration += Time.deltaTime;
                velocity = accelerationCurve.Evaluate(timeInAcceleration / accelerationTime);
            }
            else
            {
                velocity = 1;
            }
            // The last direction is kept while input is released, so the player glides along it as
            // velocity eases off.
            currentDirection = dirInput;
        }
        else
        {
            timeInAcceleration = 0f;
            if (timeInDeceleration <= decelerationTime)
            {
                timeInDeceleration += Time.deltaTime;
                // Read over 0 to 1 across decelerationTime; after that velocity is forced to 0.
                velocity = deaccelerationCurve.Evaluate(timeInDeceleration / decelerationTime);
            }
            else
            {
                velocity = 0;
            }

        }


        // Final speed is the curve factor times (speed + bonusSpeed) along the last direction.
        rb.velocity = currentDirection* velocity * (speed + bonusSpeed);
        //flip sprite around
        if (rb.velocity.x < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (rb.velocity.x > 0)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }

        // With concentrationHold 70: 20 is Low, 30 and 70 are Medium, 71 is High.
        if (concentration < 30)
        {
            Concentration = States.Low;
        }
        else if (concentration >= 30 && concentration <= concentrationHold)
        {
            Concentration = States.Medium;
        }
        else
        {
            Concentration = States.High;
        }

        if(Concentration == States.High)
        {
            for(int i = 0; i < stars.Length; i++)
            {
                if (stars[i] != null)
                {
                    StarScript stScript = starsScripts[i];
                    if (stScript.Distance < stScript.MinDistance)
                    {

                        GeneratePull(stScript.gameObject, starsScripts[i].Distance);
                        // Clearing both slots prevents a second pull and makes CompasScript skip
                        // this star.
                        stars[i] = null;
                        starsScripts[i] = null;
                    }
                }
            }

        }

    }

    public void GeneratePull(GameObject star, float dist)
    {
        Debug.Log("pulled");
        // The hook is parented under the player, matching the star that SetHook reparents.
        GameObject newHook = Instantiate(Hook, transform);
        newHook.GetComponent<HookScript>().SetHook(star, dist, this.gameObject);
    }
}
