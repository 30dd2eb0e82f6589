/*
 * Keeps a slider and its label in step with a difficulty saved in PlayerPrefs, restoring it on
 * enable and saving each change.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DifficultySlider : MonoBehaviour
{
    private Slider slider;

    public TextMeshProUGUI text;
    private void OnEnable()
    {
        slider = GetComponent<Slider>();
        text.text = "Difficulty:"+slider.value.ToString();
        // A missing key reads as 0, so both an unset and a stored 0 fall back to 70.
        if (PlayerPrefs.GetInt("Difficulty") == 0)
        {
            slider.value = 70;
            PlayerPrefs.SetInt("Difficulty",(int)(slider.value));
        }
        else
        {
            slider.value = PlayerPrefs.GetInt("Difficulty");
        }
    }

    public void ChangeDifficulty()
    {
        // The cast truncates, so 70.9 is saved as 70.
        PlayerPrefs.SetInt("Difficulty", (int)(slider.value));
        text.text = "Difficulty:" + slider.value.ToString();
    }
}
