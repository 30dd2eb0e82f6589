using UnityEngine;

/// <summary>
/// Holds references only; Update is empty.
/// </summary>
public class DebugController : MonoBehaviour
{
    public GameObject Conc;
    public GameObject Medi;
    public bool active;
    // Update is called once per frame


    void Update()
    {
    }


}
