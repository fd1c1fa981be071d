/*
 * Caps the frame rate at 60 and keeps this object alive across scene loads.
 */
using UnityEngine;

public class ApplicationSet : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 60;
        DontDestroyOnLoad(this.gameObject);
    }
}
