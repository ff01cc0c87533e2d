// Stand-in for the engine's Debug: log lines to the console and to whoever listens (the log viewer).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static event Action<string> LogReceived;

        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Console.WriteLine(line);
            Action<string> received = LogReceived;
            if (received != null)
                received(line);
        }

        public static void LogException(Exception exception)
        {
            Log("Exception: " + exception);
        }
    }
}
