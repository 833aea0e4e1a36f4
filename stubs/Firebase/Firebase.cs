// Stand-in for the Firebase SDK (Firebase, Firebase.Analytics), an analytics service that can't be
// had here: the dependency check answers Available, and every event and user property is logged.
// Not Firebase's code.
using System.Linq;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavilableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            // This stub always answers Available at once; the SDK checks Google Play services on
            // Android and can report other statuses.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string values = string.Concat(parameters.Select(p => " " + p.name + "=" + p.value));
            UnityEngine.Debug.Note("[Firebase] LogEvent " + name + values);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void SetUserProperty(string name, string property)
        {
            UnityEngine.Debug.Note("[Firebase] SetUserProperty " + name + "=" + property);
        }
    }
}
