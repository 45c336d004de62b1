// Stand-in for the NGUI plug-in's NGUITools, not rebuilt: only PlaySound, through one AudioSource on
// an object of the current scene (made on first use).
using UnityEngine;

public static class NGUITools
{
    private const string cSoundObjectName = "NGUITools Sound";

    public static AudioSource PlaySound(AudioClip pClip)
    {
        GameObject lObject = GameObject.Find(cSoundObjectName);
        if (lObject == null)
        {
            lObject = new GameObject(cSoundObjectName);
            lObject.AddComponent<AudioSource>();
        }
        AudioSource lSource = lObject.GetComponent<AudioSource>();
        lSource.PlayOneShot(pClip);
        return lSource;
    }
}
