/*
 * Static audio front end. Init creates one object with two AudioSources, one for looping
 * background music and one for one-shot effects, and takes the clip table from AudioPool. Music
 * calls use the background source without a null check, so Init must run first; effect calls do
 * nothing until it has run. Each effect call sets a pitch, passes a per-sound rate limit and finds
 * its clip by enum. The Change methods move the music pitch only part of the way per call, scaled
 * by Time.deltaTime, so they reach their target only over repeated calls.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
    public enum Sound
    {
        NormalBallClicked,
        ExplosionBallClicked,
        Win,
        Lose,
        ShakeShakeShake,
        InvertingColor,
        YourScore,
        BackgroundTrack
    }


    private static Dictionary<Sound, float> soundTimerDictionary;
    private static AudioSource _backgroundMusic;
    private static AudioSource _soundSource;

    private static AudioPool audioPoolInstance;

    public static void Init()
    {
        var gameObject = new GameObject("SoundManager");
        _backgroundMusic = gameObject.AddComponent<AudioSource>();
        _soundSource = gameObject.AddComponent<AudioSource>();

        audioPoolInstance = AudioPool.Instance;

        // A starting value of 0 lets the first shake sound play once Time.time passes 1.2 seconds.
        soundTimerDictionary = new Dictionary<Sound, float>
        {
            [Sound.ShakeShakeShake] = 0
        };
    }

    public static void PlaySound(Sound sound)
    {
        if (_soundSource != null && CanPlaySound(sound))
        {
            _soundSource.pitch = 1;
            _soundSource.PlayOneShot(GetAudioClip(sound));
        }
    }

    public static void PlaySoundBetweenPitch(Sound sound, int minPitch, int maxPitch)
    {
        if (_soundSource != null && CanPlaySound(sound))
        {
            // The integer Range with maxPitch + 1 gives a whole pitch from minPitch to maxPitch
            // inclusive, e.g. 1 and 2 yield a pitch of 1 or 2.
            _soundSource.pitch = UnityEngine.Random.Range(minPitch, maxPitch + 1);
            _soundSource.PlayOneShot(GetAudioClip(sound));
        }
    }

    public static void PlaySoundWithBackgroundPitch(Sound sound)
    {
        if (_soundSource != null && CanPlaySound(sound))
        {
            // Stays within 0.04 of the music pitch, so effects follow the level-based speed-up.
            _soundSource.pitch = UnityEngine.Random.Range(_backgroundMusic.pitch - 0.04f, _backgroundMusic.pitch + 0.04f);
            _soundSource.PlayOneShot(GetAudioClip(sound));
        }
    }

    public static void PlaySoundRandomPitch(Sound sound)
    {
        if (_soundSource != null && CanPlaySound(sound))
        {
            _soundSource.pitch = UnityEngine.Random.Range(0.8f, 1.5f);
            _soundSource.PlayOneShot(GetAudioClip(sound));
        }
    }

    private static bool CanPlaySound(Sound sound)
    {
        switch (sound)
        {
            default:
                return true;
            case Sound.ShakeShakeShake:
                if (soundTimerDictionary.ContainsKey(sound))
                {
                    const float minTimer = 1.2f;
                    float lastTimePlayed = soundTimerDictionary[sound];
                    // Plays only if more than 1.2 seconds have passed since the last accepted
                    // play; a rejected call does not reset the timer.
                    if (lastTimePlayed + minTimer < Time.time)
                    {
                        soundTimerDictionary[sound] = Time.time;
                        return true;
                    }

                    return false;
                }

                return true;
        }
    }

    public static void PlayBackgroundMusic()
    {
        if (_backgroundMusic.clip == null)
        {
            SetupBackgroundMusic();
        }

        // A paused track reports not playing, so this restarts it from the beginning at pitch 1
        // instead of resuming.
        if (_backgroundMusic.isPlaying)
        {
            return;    
        }

        _backgroundMusic.pitch = 1f;
        _backgroundMusic.Stop();
        _backgroundMusic.Play();
    }

    public static void PauseBackgroundMusic()
    {
        _backgroundMusic.Pause();
    }

    public static void UnPauseBackgroundMusic()
    {
        _backgroundMusic.UnPause();
    }

    public static void StopBackgroundMusic()
    {
        _backgroundMusic.Stop();
    }

    private static AudioClip GetAudioClip(Sound sound)
    {
        foreach (AudioPool.SoundAudioClip soundAudioClip in audioPoolInstance.soundAudioClipArray)
        {
            if (soundAudioClip.sound == sound)
            {
                return soundAudioClip.audioClip;
            }
        }

        return null;
    }

    private static void SetupBackgroundMusic()
    {
        _backgroundMusic.clip = GetAudioClip(Sound.BackgroundTrack);
        _backgroundMusic.volume = 0.7f;
        _backgroundMusic.pitch = 1f;
        _backgroundMusic.loop = true;
    }

    public static void ChangeBackgroundMusicPitch(int level)
    {
        // Linear map from level to target pitch: level 1 gives about 1.005 and level 10 about
        // 1.096.
        var newPitchForLevel = (0.0100534f * level) + 0.995361f;  
        var pitchOffset = 0.1f;
        // Moves only when the target is at least 0.1 above the current pitch; at pitch 1.0, level
        // 10's target of 1.096 is below 1.1, so nothing changes.
        if (_backgroundMusic.pitch + pitchOffset > newPitchForLevel)
        {
            return;
        }

        _backgroundMusic.pitch = Mathf.Lerp(_backgroundMusic.pitch, newPitchForLevel, 0.8f * Time.deltaTime);
    }

    public static void ChangeBackgroundToInversionOfColor()
    {
        var inversionPitch = 0.5f;
        // Uses ten times the step rate of the level change, so the pitch drops toward 0.5 within a
        // few frames.
        _backgroundMusic.pitch = Mathf.Lerp(_backgroundMusic.pitch, inversionPitch, 0.8f * Time.deltaTime*10);
    }
    
    public static void ChangeBackgroundToLostGame()
    {
        var lostGamePitch = 0.5f;
        _backgroundMusic.pitch = lostGamePitch;
    }
}
