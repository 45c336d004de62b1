/*
 * Creates one shared SoundManager the first time main is read. It loads clips from Resources by
 * path, and a key with no matching asset gives null.
 */
using UnityEngine;

/// <summary>
/// Loads sound clips by asset key.
/// </summary>
public class SoundManager
{
    #region instance vars

    private static SoundManager sMain;

    public static SoundManager main
    {
        get
        {
            if (sMain == null)
                sMain = new SoundManager();
            return sMain;
        }
    }

    #endregion

    #region public

    public AudioClip LoadSound(string pKey)
    {
        return Resources.Load<AudioClip>(pKey);
    }

    #endregion
}
