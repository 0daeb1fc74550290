// Plain stand-in for the analytics SDK: prints each event with its parameters and keeps it in a list that
// a test can read; sends nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvezo.Utils
{
    public enum ANALYTIC_MODULE
    {
        ALL_EXCLUDE_APPSFLYER
    }

    public class SingletonMono<T> where T : new()
    {
        public static T instance { get; } = new T();
    }

    public class AnalyticService
    {
        public readonly List<(string name, Dictionary<string, object> parameters)> events = new();

        public void LogEvent(string name, Dictionary<string, object> parameters, ANALYTIC_MODULE module)
        {
            events.Add((name, parameters));
            Console.WriteLine("event " + name + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
        }
    }
}
