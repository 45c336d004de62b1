/// <summary>
/// Persists account identity and device settings as separate ZPlayerPrefs entries, one fixed key
/// per value, and holds no state in the object itself. Each setter writes one key and the matching
/// getter reads it back, with most getters passing a fallback for when nothing has been stored. The
/// account GUID anchors the rest: the sentinel "null_0" marks a device with no account yet, and
/// GetAccountPrefPrefix turns the GUID into a key prefix.
/// </summary>
public class PPFAccount
{
    private static readonly string cSaveVersionPrefKey = "SaveVersion";
    private static readonly string cBalanceVersionPrefKey = "BalanceVersion";
    private static readonly string cBalanceNoPrefKey = "BalanceNo";
    private static readonly string cAccountGuidPrefKey = "AccountGuid";
    private static readonly string cAccountType = "AccountType";
    /// <summary>
    /// Fallback for GetAccountGuid. IsFirstPrefAccount compares against this string, so a real GUID
    /// must never equal it.
    /// </summary>
    private static readonly string cNullAccountGuid = "null_0";
    private static readonly string cLocalizingLanguagePrefKey = "LocalizingLanguage";
    private static readonly string cEffectOptionPrefKey = "EffectOption";
    private static readonly string cLightOptionPrefKey = "LightOption";
    private static readonly string cAirplaneModeOptionPrefKey = "AirplaneModeOption";
    private static readonly string cGameModePrefKey = "GameMode";
    private static readonly string cGameAuthPrefkey = "GameAuth";

    public enum ACCOUNT_TYPE
    {
        LOCAL = 0,
        GUEST,
        ONLINE
    }
    private const GameMode cDefaultGameMode = GameMode.TimeAttack;

    public PPFAccount()
    {
    }

    public void SetSaveVersion(int pSaveVersion)
    {
        ZPlayerPrefs.SetInt(cSaveVersionPrefKey, pSaveVersion);
    }

    public void SetBalanceVersion(string pBalanceVersion)
    {
        ZPlayerPrefs.SetString(cBalanceVersionPrefKey, pBalanceVersion);
    }

    public void SetBalanceNumber(int pBalanceNo)
    {
        ZPlayerPrefs.SetInt(cBalanceNoPrefKey, pBalanceNo);
    }

    public void SetAccountGuid(string pAccountGuid)
    {
        ZPlayerPrefs.SetString(cAccountGuidPrefKey, pAccountGuid);
    }

    public void SetAccountType(ACCOUNT_TYPE pAccountType)
    {
        // Stores the enum name rather than its number, which is the text GetAccountType matches
        // on.
        ZPlayerPrefs.SetString(cAccountType, pAccountType.ToString());
    }

    public void SetLocalizingLanguage(string pLocalizingLanguage)
    {
        ZPlayerPrefs.SetString(cLocalizingLanguagePrefKey, pLocalizingLanguage);
    }
    public void SetEffectOption(int pEffecOption)
    {
        ZPlayerPrefs.SetInt(cEffectOptionPrefKey, pEffecOption);
    }
    public void SetLightOption(int pLightOption)
    {
        ZPlayerPrefs.SetInt(cLightOptionPrefKey, pLightOption);
    }
    public void SetAirplaneModeOption(int pAirplaneModeOption)
    {
        ZPlayerPrefs.SetInt(cAirplaneModeOptionPrefKey, pAirplaneModeOption);
    }
    public void SetGameMode(string pGameMode)
    {
        ZPlayerPrefs.SetString(cGameModePrefKey, pGameMode);
    }
    public void SetGameAuth(int pAuth)
    {
        ZPlayerPrefs.SetInt(cGameAuthPrefkey, pAuth);
    }

    public int GetSaveVersion()
    {
        // No fallback is passed here, unlike most getters. HasSaveVersionKey tells an absent key
        // apart from a stored value.
        return ZPlayerPrefs.GetInt(cSaveVersionPrefKey);
    }

    public string GetBalanceVersion()
    {
        return ZPlayerPrefs.GetString(cBalanceVersionPrefKey);
    }

    public int GetBalanceNumber()
    {
        // The GameConfig default balance number is the fallback.
        return ZPlayerPrefs.GetInt(cBalanceNoPrefKey, GameConfig.get.aDefaultBalanceNo, true);
    }

    public string GetAccountGuid()
    {
        string lGuid = ZPlayerPrefs.GetString(cAccountGuidPrefKey, cNullAccountGuid);
        return lGuid;
    }

    public ACCOUNT_TYPE GetAccountType()
    {
        // LOCAL's name is the fallback, so a device that never called SetAccountType reports
        // LOCAL.
        string lAccountType = ZPlayerPrefs.GetString(cAccountType, ACCOUNT_TYPE.LOCAL.ToString());

        // Matching is exact and case-sensitive, and only LOCAL and GUEST are tested. Every other
        // string, including "local" or an unknown name, falls through to ONLINE.
        if (ACCOUNT_TYPE.LOCAL.ToString().Equals(lAccountType))
        {
            return ACCOUNT_TYPE.LOCAL;
        }
        else if (ACCOUNT_TYPE.GUEST.ToString().Equals(lAccountType))
        {
            return ACCOUNT_TYPE.GUEST;
        }
        else
        {
            return ACCOUNT_TYPE.ONLINE;
        }
    }

    public string GetLocalizingLanguage()
    {
        return ZPlayerPrefs.GetString(cLocalizingLanguagePrefKey, LocalizingTable.get.GetDefaultLanguage().ToString());
    }
    public int GetEffectOption()
    {
        // Effect and light options fall back to 1, and the airplane-mode and auth values to 0.
        return ZPlayerPrefs.GetInt(cEffectOptionPrefKey, 1, true);
    }
    public int GetLightOption()
    {
        return ZPlayerPrefs.GetInt(cLightOptionPrefKey, 1, true);
    }
    public int GetAirplaneModeOption()
    {
        return ZPlayerPrefs.GetInt(cAirplaneModeOptionPrefKey, 0, true);
    }
    public string GetGameMode()
    {
        // The mode is kept as free text, and nothing here checks that it names a GameMode member.
        return ZPlayerPrefs.GetString(cGameModePrefKey, GameMode.TimeAttack.ToString());
    }
    public bool IsFirstPrefAccount()
    {
        // True when the GUID read equals the sentinel. Given GetAccountGuid's fallback, this
        // covers a key that was never set and one removed by DeleteAccountGuid.
        return (string.Compare(GetAccountGuid(), cNullAccountGuid) == 0);
    }
    public string GetAccountPrefPrefix()
    {
        // Example: GUID "abc" yields "abc_". With no stored GUID the prefix is "null_0_".
        return GetAccountGuid() + "_";
    }
    public bool HasSaveVersionKey()
    {
        return ZPlayerPrefs.HasKey(cSaveVersionPrefKey);
    }
    public bool HasBalanceVersionKey()
    {
        return ZPlayerPrefs.HasKey(cBalanceVersionPrefKey);
    }
    public int GetGameAuth()
    {
        return ZPlayerPrefs.GetInt(cGameAuthPrefkey, 0, true);
    }

    public void DeleteAccountGuid()
    {
        ZPlayerPrefs.DeleteKey(cAccountGuidPrefKey);
    }
}
