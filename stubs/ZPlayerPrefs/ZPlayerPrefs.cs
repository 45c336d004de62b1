// Stand-in for the encrypted-prefs plug-in (ZPlayerPrefs), not rebuilt: the same calls, stored
// through PlayerPrefs without encryption, so PlayerPrefs.DeleteAll and Save cover it.
using UnityEngine;

public static class ZPlayerPrefs
{
    public static bool HasKey(string pKey) { return PlayerPrefs.HasKey(pKey); }

    public static void DeleteKey(string pKey) { PlayerPrefs.DeleteKey(pKey); }

    public static void Save() { PlayerPrefs.Save(); }

    public static void SetInt(string pKey, int pValue) { PlayerPrefs.SetInt(pKey, pValue); }

    public static int GetInt(string pKey) { return PlayerPrefs.GetInt(pKey, 0); }

    // pIsDecrypt is accepted and ignored: nothing is encrypted.
    public static int GetInt(string pKey, int pDefault, bool pIsDecrypt) { return PlayerPrefs.GetInt(pKey, pDefault); }

    public static void SetString(string pKey, string pValue) { PlayerPrefs.SetString(pKey, pValue); }

    public static string GetString(string pKey) { return PlayerPrefs.GetString(pKey, ""); }

    public static string GetString(string pKey, string pDefault) { return PlayerPrefs.GetString(pKey, pDefault); }
}
