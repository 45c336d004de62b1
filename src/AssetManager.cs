/// <summary>
/// Makes the keys assets are loaded by: bundle name, a slash, asset name.
/// </summary>
public class AssetManager
{
    #region instance vars

    private static AssetManager sGet;

    public static AssetManager get
    {
        get
        {
            if (sGet == null)
                sGet = new AssetManager();
            return sGet;
        }
    }

    #endregion

    #region public

    public string CreateAssetKey(string pBundleName, string pAssetName)
    {
        return pBundleName + "/" + pAssetName;
    }

    #endregion
}
