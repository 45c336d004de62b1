// Stand-in for the Google Analytics plug-in (GoogleAnalyticsV3), an outside service, not rebuilt:
// each hit is printed and kept in a list instead of being sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public string bundleVersion;

    public List<EventHitBuilder> eventHits = new List<EventHitBuilder>();
    public List<AppViewHitBuilder> screenHits = new List<AppViewHitBuilder>();

    public void StartSession()
    {
        Debug.Log("[GA] session started, bundleVersion=" + bundleVersion);
    }

    public void DispatchHits()
    {
        Debug.Log("[GA] dispatched " + (eventHits.Count + screenHits.Count) + " hits");
    }

    public void LogScreen(AppViewHitBuilder pBuilder)
    {
        screenHits.Add(pBuilder);
        Debug.Log("[GA] screen " + pBuilder.GetScreenName());
    }

    public void LogEvent(EventHitBuilder pBuilder)
    {
        eventHits.Add(pBuilder);
        Debug.Log("[GA] event " + pBuilder.GetEventCategory() + ", " + pBuilder.GetEventAction() + ", " + pBuilder.GetEventLabel() + ", " + pBuilder.GetEventValue());
    }
}
