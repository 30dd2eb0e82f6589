/*
 * After each scene load with a gamepad connected, clears the UI selection and, 0.1 seconds later,
 * selects the object tagged "Focus" so the gamepad can navigate from it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

public class ControllerFocusFinder : MonoBehaviour
{

    Gamepad g;
    void OnLevelWasLoaded(int level)
    {

        g = Gamepad.current;
        if (g != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
            // Called by name, so renaming SetFocus breaks this call.
            Invoke("SetFocus", 0.1f);
        }
        
    }
    public void SetFocus()
    {
        EventSystem.current.SetSelectedGameObject(GameObject.FindGameObjectWithTag("Focus"));
    }
}
