// Stand-in for the analytics/crash SDK Microsoft.AppCenter (not served by NuGet here): only the
// members the app calls. It sends nothing anywhere; each event is printed as "analytics: <event>".
using System;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Starts the SDK with the app secret and the services to run.
    /// </summary>
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine("analytics: started " + string.Join(", ", Array.ConvertAll(services, s => s.Name)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name)
        {
            Console.WriteLine("analytics: " + name);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
    }
}
