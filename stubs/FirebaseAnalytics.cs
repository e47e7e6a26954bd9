// Stand-in for the Firebase Analytics plug-in, written from its callers in the game code.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        // Every event and screen logged, in order, as written to the log.
        public static readonly List<string> logged = new List<string>();

        public static void LogEvent(string name)
        {
            Write("Analytics: " + name);
        }

        public static void SetCurrentScreen(string screen, string screenClass)
        {
            Write("Analytics screen: " + screen);
        }

        static void Write(string line)
        {
            logged.Add(line);
            Debug.Log(line);
        }
    }
}
