// Stand-in for the in-game log viewer plug-in (Reporter), not rebuilt: keeps every log line while
// enabled and draws them with GUI.Label.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public List<string> logs = new List<string>();

    void OnEnable()
    {
        Application.logMessageReceived += _OnLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= _OnLog;
    }

    private void _OnLog(string pCondition, string pStackTrace, LogType pType)
    {
        logs.Add(pType + ": " + pCondition);
    }

    public void OnGUIDraw()
    {
        for (int i = 0; i < logs.Count; ++i)
        {
            GUI.Label(new Rect(0, i * 20, Screen.width, 20), logs[i]);
        }
    }
}
