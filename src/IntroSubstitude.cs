using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroSubstitude : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Skips straight to build index 1.
        SceneManager.LoadScene(1);
    }
}
