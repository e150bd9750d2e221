/*
 * Plays the clip found in Resources at Audio/ plus the AudioType's name on this object's
 * AudioSource, which is added on first use.
 */
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
    public void PlaySound(AudioType type, Transform tran = null, int index = 0)
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.clip = Resources.Load<AudioClip>("Audio/" + type);
        source.Play();
    }
}

public enum AudioType
{
    LaGong,
    Shot2,
    Qiang,
    HitTie,
    HitRuan,
    kongtou,
    newExcellent,
    reward
}
