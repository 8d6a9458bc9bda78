// Stand-ins for the analytics plug-ins (AnalyticsLogger, GoogleAnalytics, GoogleAnalyticsV4): they
// record each event they are given and send nothing. GoogleAnalyticsV4 is a component: its
// instance is there only while such an object is in the scene; it takes the user's id that
// PlayerPrefs keep ("playeruniqueidnumber") when it starts.
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsLogger
{
    public static readonly List<string> Events = new List<string>();

    public static void LogEvent(string name, string[] parameters, bool timed, bool unique)
    {
        Events.Add(name + " " + string.Join(" ", parameters));
    }
}

public static class GoogleAnalytics
{
    /// <summary>The user's analytics id.</summary>
    public static float id;
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;
    public readonly List<string> Events = new List<string>();

    void Awake()
    {
        instance = this;
        GoogleAnalytics.id = PlayerPrefs.GetFloat("playeruniqueidnumber");
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Events.Add(category + "|" + action + "|" + label + "|" + value);
    }
}
