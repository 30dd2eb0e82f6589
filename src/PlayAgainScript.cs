/*
 * Handlers that load a named scene, or return to the "Menu" scene from Exit instead of quitting.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayAgainScript : MonoBehaviour
{
    
    public void Play(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void Exit()
    {
        SceneManager.LoadScene("Menu");
    }
    
}
