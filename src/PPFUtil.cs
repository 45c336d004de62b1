/*
 * Static helpers: local-day truncation used by the daily checks, and character store-key lookups
 * through the AOS fields.
 */
using System;

public class PPFUtil
{
    //==========================================
    //  property for timestamp
    //==========================================

    public static DateTime NowLocalDay
    {
        get
        {
            // Converts UTC to device local time before truncating, so days turn over at local
            // midnight. The result has Unspecified kind.
            DateTime now = DateTime.UtcNow.ToLocalTime();
            return new DateTime(now.Year, now.Month, now.Day);
        }
    }
    public static DateTime ConvertDay(DateTime pTime)
    {
        return new DateTime(pTime.Year, pTime.Month, pTime.Day);
    }

    //==========================================
    //  store product key of character
    //==========================================
    public static string GetPlatformStoreProductKey(JumpCharacterSpec pJumpCharacterSpec)
    {
        // Returns the AOS key whatever the running platform.
        string lAosProductKey = pJumpCharacterSpec.aAOSProductKey;
        return lAosProductKey;
    }

    public static JumpCharacterSpec GetPlatformCharacterSpecByStoreId(string lStoreProductId)
    {
        JumpCharacterSpec lJumpCharacterSpec = JumpCharacterSpecTable.get.FindSpecByAOSStoreId(lStoreProductId);
        return lJumpCharacterSpec;
    }
}
