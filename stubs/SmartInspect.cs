// Stand-in for the SmartInspect logging library, which no registry serves: a session writes one
// line an exception to standard error, with its name.
using System;

namespace Gurock.SmartInspect
{
    public class Session
    {
        public Session(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void LogException(Exception ex) => LogException(ex.GetType().Name, ex);

        public void LogException(string title, Exception ex) =>
            Console.Error.WriteLine($"[{Name}] {title}: {ex.GetType().FullName}: {ex.Message}");
    }
}
