/*
 * Keeps one static, shared list of log entries; AddLog stores each entry with the local time on
 * the line before it, and getLog returns either the newest entry or every entry joined by
 * newlines.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;
    using System.Linq;

    internal class LogView
    {
        private static string datePatt = "M/d/yyyy hh:mm:ss tt";
        private static IList<string> events = new List<string>(20);

        public static void AddLog(string log)
        {
            events.Add(string.Format("{0}\n{1}\n", System.DateTime.Now.ToString(datePatt), log));
        }

        public static string getLog(bool onlyPrevious)
        {
            if (onlyPrevious)
            {
                int count = events.Count;
                if (count == 0)
                {
                    // Nothing has been logged yet, so the newest entry is empty.
                    return string.Empty;
                }
                else
                {
                    return events[count - 1];
                }
            }
            else
            {
                return string.Join("\n", events.ToArray());
            }
        }
    }
}
