/*
 * Keeps a single object per tag alive across scene loads: a copy that finds another object with
 * its tag destroys itself, otherwise it is marked to persist.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        var objs = GameObject.FindGameObjectsWithTag(this.gameObject.tag);
        if (objs.Length != 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }
}
