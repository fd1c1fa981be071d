/*
 * Lazy singleton that holds the table linking each sound to its clip; the first Instance access
 * loads the AudioPool prefab from Resources and instantiates it.
 */
using System;
using UnityEngine;

public class AudioPool : MonoBehaviour
{
    private static AudioPool _instance;

    public static AudioPool Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Instantiate(Resources.Load<AudioPool>("AudioPool"));
            }

            return _instance;
        }
    }

    [Serializable]
    public class SoundAudioClip
    {
        public SoundManager.Sound sound;
        public AudioClip audioClip;
    }

    /// <summary>
    /// SoundManager scans this array in order and uses the first entry whose sound matches.
    /// </summary>
    public SoundAudioClip[] soundAudioClipArray;
}
