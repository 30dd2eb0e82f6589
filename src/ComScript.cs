/*
 * Fills a TextMeshPro dropdown, found by the "ComSelect" tag, with the serial port names the
 * system reports, and keeps the chosen name in selectedPort. The chosen index is stored in
 * PlayerPrefs under "SelectedPort", restored at start and saved again whenever the dropdown value
 * changes. Nothing is set up if the tagged object or its dropdown is missing, or if no ports are
 * reported.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.IO.Ports;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;
using System.Collections.Concurrent;
using UnityEngine.Bindings;
using UnityEngine.Scripting;
using UnityEngine.U2D;
public class ComScript : MonoBehaviour
{
    private TMP_Dropdown dropdown;
    /// <summary>
    /// Static, so every instance shares the names from the most recent SetUp; SetSelectedPort
    /// indexes into it.
    /// </summary>
    public static string[] ports;
    public string selectedPort;
    // Start is called before the first frame update
    void Start()
    {
        SetUp();
    }

    void SetUp()
    {
        var obj = GameObject.FindGameObjectWithTag("ComSelect");
        if (obj != null)
        {
            dropdown = obj.GetComponent<TMP_Dropdown>();
        }
        if(dropdown!= null){
            ports = SerialPort.GetPortNames();
            if (ports.Length > 0)
            {
                foreach(string s in ports)
                {
                    // Options are appended, so dropdown indices line up with the ports array only
                    // when the dropdown starts with no options.
                    dropdown.options.Add(new TMP_Dropdown.OptionData(s));
                    Debug.Log(s);
                }
                // GetInt returns 0 when the key was never saved, so a first run picks the first
                // port; a saved 3 with only two ports falls back to ports[0].
                int i = PlayerPrefs.GetInt("SelectedPort");
                if(i < ports.Length)
                {
                    selectedPort = ports[i];
                }
                else
                {
                    selectedPort = ports[0];
                }
                dropdown.value = i;
                // The listener is added after the restored value is set, so restoring does not
                // trigger a save.
                dropdown.onValueChanged.AddListener(delegate
                {
                    SetSelectedPort();
                });
            }
        }
        
    }
    
   
    public void SetSelectedPort()
    {
       // Relies on dropdown options mapping one to one onto ports, as built in SetUp.
       selectedPort = ports[dropdown.value];
       PlayerPrefs.SetInt("SelectedPort", dropdown.value);
        PlayerPrefs.Save();
    }
}
