// Stand-in for the namespaces of Mono.Android and MAUI that the app imports and takes nothing
// from: one tiny type each, so that the imports compile.
namespace Android.Runtime { public static class JNIEnv { } }
namespace Android.Preferences { public static class PreferenceManager { } }
namespace Android.Provider { public static class Settings { } }
namespace Android.Speech { public static class RecognizerIntent { } }
namespace Android.Telephony { public class TelephonyManager { } }
namespace Android.Text.Method { public class ScrollingMovementMethod { } }
namespace Java.Util { public sealed class Locale { } }
namespace Javax.Microedition.Khronos.Opengles { public interface IGL10 { } }
namespace Microsoft.Maui { public interface IApplication { } }
