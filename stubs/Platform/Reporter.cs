// Stand-in for the in-game log viewer: keeps the log lines; OnGUIDraw puts the latest on the screen text.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public int shownLines = 5;
    public string screenText = string.Empty;
    private List<string> mLines = new List<string>();

    void Awake()
    {
        Debug.LogReceived += OnLog;
    }

    void OnDestroy()
    {
        Debug.LogReceived -= OnLog;
    }

    private void OnLog(string line)
    {
        lock (mLines)
            mLines.Add(line);
    }

    public void OnGUIDraw()
    {
        lock (mLines)
            screenText = string.Join("\n", mLines.GetRange(System.Math.Max(0, mLines.Count - shownLines), System.Math.Min(shownLines, mLines.Count)));
    }
}
