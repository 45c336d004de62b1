// Stand-in for the Google Analytics plug-in's event hit builder, not rebuilt.
public class EventHitBuilder
{
    private string mCategory;
    private string mAction;
    private string mLabel;
    private long mValue;

    public EventHitBuilder SetEventCategory(string pCategory) { mCategory = pCategory; return this; }
    public EventHitBuilder SetEventAction(string pAction) { mAction = pAction; return this; }
    public EventHitBuilder SetEventLabel(string pLabel) { mLabel = pLabel; return this; }
    public EventHitBuilder SetEventValue(long pValue) { mValue = pValue; return this; }

    public string GetEventCategory() { return mCategory; }
    public string GetEventAction() { return mAction; }
    public string GetEventLabel() { return mLabel; }
    public long GetEventValue() { return mValue; }
}
