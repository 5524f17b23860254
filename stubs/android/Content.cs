// Stand-in for Mono.Android's Android.Content, .Content.PM and .Content.Res: only the members that
// the app calls, answered by the stand-in device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.Util;
using Android.Views.InputMethods;
using StandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string InputMethodService = "input_method";

        public AssetManager Assets => new AssetManager();

        public Resources Resources => new Resources();

        public Java.IO.File FilesDir => new Java.IO.File(Device.Current.DataDir);

        public string GetString(int resId) => Device.Current.String(resId);

        /// <summary>
        /// Only the audio and input-method services exist here and every other name gives null,
        /// while Android returns its service.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            AudioService => new Android.Media.AudioManager(),
            InputMethodService => new InputMethodManager(),
            _ => null
        };

        public void StartActivity(Intent intent) => Device.Current.StartActivity(intent);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class ActivityNotFoundException : Exception
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        private Intent _target;

        /// <summary>
        /// The context is ignored and the component is just the class, unlike Android, which also
        /// takes the package from the context.
        /// </summary>
        public Intent(Context packageContext, System.Type type)
        {
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri = null)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; }

        public System.Type Component { get; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser) { _target = target }.PutExtra(ExtraTitle, title);

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public int GetIntExtra(string name, int defaultValue) => _extras.TryGetValue(name, out var value) && value is int i ? i : defaultValue;

        private Intent Put(string name, object value)
        {
            _extras[name] = value;
            return this;
        }

        // How the device shows an intent that leaves the app, e.g. VIEW https://... or a chooser.
        public override string ToString() =>
            Action == ActionChooser ? "chooser \"" + _extras[ExtraTitle] + "\": " + _target
            : Action.Substring(Action.LastIndexOf('.') + 1) + (Data != null ? " " + Data : "") + (Type != null ? " " + Type : "")
              + string.Concat(_extras.Select(e => " " + e.Key.Substring(e.Key.LastIndexOf('.') + 1) + "=" + (e.Value is string[] list ? string.Join(",", list) : e.Value)));
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Device.Current.AppDir, "Assets", fileName));
    }

    public class Resources : Java.Lang.Object
    {
        public DisplayMetrics DisplayMetrics => Device.Current.Metrics;
    }
}
