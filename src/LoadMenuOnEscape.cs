using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Escape or gamepad Start returns to the "Menu" scene on any frame they are pressed.
/// </summary>
public class LoadMenuOnEscape : MonoBehaviour
{
    void Update()
    {
        if(Keyboard.current!= null)
        {
            if (Keyboard.current.escapeKey.wasPressedThisFrame)
            {
                SceneManager.LoadScene("Menu");
            }

        }
        if(Gamepad.current!= null)
        {
            // Start is also read by MapScript, so in game it both toggles the map and leaves.
            if (Gamepad.current.startButton.wasPressedThisFrame)
            {
                SceneManager.LoadScene("Menu");
            }
        }
        
        
        
    }
}
