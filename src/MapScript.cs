/*
 * Toggles the Map object with the M key or the gamepad Start button. SetMap sets Map to the
 * opposite of open and then flips open, so open must start out matching Map's real active state.
 */
using UnityEngine;
using UnityEngine.InputSystem;


public class MapScript : MonoBehaviour
{
    public GameObject Map;
    public bool open;

    private void Update()
    {
        if(Keyboard.current != null)
        {
            if (Keyboard.current.mKey.wasPressedThisFrame)
            {
                SetMap();
            }
        }

        if (Gamepad.current != null)
        {
            if (Gamepad.current.startButton.wasPressedThisFrame)
            {
                SetMap();
            }
        }
    }

    public void SetMap()
    {
        if (!open)
        {
            Map.SetActive(true);
        }
        else
        {
            Map.SetActive(false);
        }
        open = !open;
    }
}
