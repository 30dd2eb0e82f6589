/*
 * Configures a logo splash screen. Awake sets the required AudioSource to hold _clip without
 * looping or autoplay, and styles the direct children "Bckg", "Foreground" and "Logo", each of
 * which must exist. PlaySfx plays the clip and GoNext loads nextSceneIndex, both when called from
 * outside this class.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent( typeof( AudioSource ) )]
public class LogoScript : MonoBehaviour
{
    private AudioSource _audioSource;

    public AudioClip _clip;

    public Sprite logo;

    public int    nextSceneIndex;
    public Color  foregroundCol;
    public Color  backgroundCol;

    void Reset()
    {
        // Reset runs in the editor when the component is added or reset, defaulting to the next
        // scene in build order.
        nextSceneIndex = SceneManager.GetActiveScene().buildIndex + 1;
    }

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.loop = false;
        _audioSource.playOnAwake = false;
        _audioSource.clip = _clip;

        Image backgroundImage = transform.Find("Bckg").GetComponent<Image>();
        Image foregroundImage = transform.Find("Foreground").GetComponent<Image>();
        Image logoImage = transform.Find("Logo").GetComponent<Image>();

        logoImage.sprite = logo;
        // Sizes the image to the sprite's pixel size.
        logoImage.SetNativeSize();
        backgroundImage.color = backgroundCol;
        foregroundImage.color = foregroundCol;
    }

    public void PlaySfx()
    {
        _audioSource.Play();
    }

    public void GoNext()
    {
        SceneManager.LoadScene( nextSceneIndex );
    }
}
