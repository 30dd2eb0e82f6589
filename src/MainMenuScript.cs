/*
 * Public handlers that load a scene by name, quit the application, and play clickSound once
 * through source without replacing its assigned clip.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour
{
    public AudioClip clickSound;
    public AudioSource source;
    public void Play(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void ClickSound()
    {
        source.PlayOneShot(clickSound);
    }
    
}
