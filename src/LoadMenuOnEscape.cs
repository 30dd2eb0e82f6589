using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// Escape or gamepad Select returns to the "Menu" scene on any frame they are pressed.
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
            // Start is left to MapScript, which toggles the map with it.
            if (Gamepad.current.selectButton.wasPressedThisFrame)
            {
                SceneManager.LoadScene("Menu");
            }
        }
        
        
        
    }
}
