// Stand-in for the Google Analytics plug-in's screen hit builder, not rebuilt.
public class AppViewHitBuilder
{
    private string mScreenName;

    public AppViewHitBuilder SetScreenName(string pScreenName) { mScreenName = pScreenName; return this; }

    public string GetScreenName() { return mScreenName; }
}
