/*
 * Keeps one logging session per name behind a single shared instance; GetOrAdd on the concurrent
 * dictionary lets threads ask at the same time, and every caller of a name gets the one stored
 * session.
 */
using System.Collections.Concurrent;
using Gurock.SmartInspect;

namespace Dallerel.YasnaLoggerCore
{
    public class LogHelper
    {
        private readonly ConcurrentDictionary<string, Session> _sessions = new ConcurrentDictionary<string, Session>();

        public static LogHelper Instance { get; } = new LogHelper();

        /// <summary>The logging session of that name, one per name.</summary>
        public Session GetSmartSession(string name)
        {
            return _sessions.GetOrAdd(name, n => new Session(n));
        }
    }
}
