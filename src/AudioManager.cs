/*
 * Keeps one audio object alive across scene loads, gives each configured Sound its own AudioSource
 * at startup, and plays sounds by name; the theme starts in Start.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    public static AudioManager instance;

    void Awake()
    {

        // A second copy, such as one in a reloaded scene, destroys itself and stops here, so the
        // first copy keeps playing.
        if(instance == null)
        {
            instance=this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    void Start()
    {
        Play("theme");
    }

    public void Play(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if(s == null)
        {
            Debug.LogWarning("Sound"+name+"not found!");
            return;
        }
        s.source.Play();
    }
}
