using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class TextHandler : MonoBehaviour
{
    private Player player;
    public TextMeshProUGUI textMed;
    public TextMeshProUGUI textCon;
    public bool visible;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }

    // Update is called once per frame
    void Update()
    {
        // Keyboard.current is null when no keyboard is present, so the toggle is skipped.
        if (Keyboard.current != null && Keyboard.current.iKey.wasPressedThisFrame) { visible = !visible; }
        // Text is rewritten every frame while visible so it follows the latest readings.
        if(visible) { textMed.text = "Meditation: " + player.meditation; textCon.text = "Concentration: " + player.concentration; }
        else { textMed.text = ""; textCon.text = ""; }
        
    }
}
