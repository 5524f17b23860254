// The stand-in device: runs the app's activities with Android's lifecycle on one UI thread,
// inflates the app's layouts, answers its strings and assets, shows dialogs, toasts and the
// intents that leave the app, and prints the screen after each command.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    public sealed class Device : IWindowManager
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Looper _looper = new Looper();
        private readonly List<Activity> _stack = new List<Activity>();
        private readonly List<AlertDialog> _dialogs = new List<AlertDialog>();
        private readonly List<string> _events = new List<string>();
        private readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private readonly Dictionary<string, string> _strings;
        private readonly Assembly _app;
        private int _musicVolume = 8;

        public Device(Assembly app, string dataDir, bool tablet)
        {
            Current = this;
            _app = app;
            AppDir = Path.GetDirectoryName(app.Location);
            DataDir = Directory.CreateDirectory(dataDir).FullName;
            Tablet = tablet;
            Metrics = tablet
                ? new DisplayMetrics { WidthPixels = 2560, HeightPixels = 1600, Xdpi = 300, Ydpi = 300, DensityDpi = (DisplayMetricsDensity)320 }
                : new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Xdpi = 440, Ydpi = 440, DensityDpi = (DisplayMetricsDensity)440 };

            // A new device is a new app process: the app's static state starts over.
            foreach (var field in app.GetTypes().Where(t => !t.ContainsGenericParameters)
                         .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    // Static fields are set to null, or to their type's default, instead of
                    // running their initializers again. A field that is initialized in its
                    // declaration therefore starts empty here, unlike in a fresh Android process.
                    field.SetValue(null, null);
                }
            }

            foreach (var kind in app.GetTypes().Single(t => t.Name == "Resource" && !t.IsNested).GetNestedTypes())
            {
                foreach (var field in kind.GetFields().Where(f => f.IsLiteral))
                {
                    string name = kind.Name.ToLowerInvariant() + "/" + field.Name;
                    _names[(int)field.GetRawConstantValue()] = name;
                    _ids[name] = (int)field.GetRawConstantValue();
                }
            }

            // Only backslash escapes are undone, and only \n becomes a control character. So \t
            // turns into a plain t and \' into an apostrophe, where Android's resource compiler
            // makes \t a tab. Every leading and trailing double quote is trimmed rather than
            // parsed as Android's quoting.
            _strings = XElement.Load(Path.Combine(AppDir, "Resources", "values", "strings.xml")).Elements("string")
                .ToDictionary(e => (string)e.Attribute("name"), e => Regex.Replace(e.Value.Trim('"'), @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value));
            Application.Context = new Application();
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Perform(() => StartActivity(new Intent(Application.Context, launcher)));
        }

        public static Device Current { get; private set; }

        public WindowMetrics CurrentWindowMetrics => new WindowMetrics(new Rect(0, 0, Metrics.WidthPixels, Metrics.HeightPixels));

        internal string AppDir { get; }

        internal string DataDir { get; }

        internal bool Tablet { get; }

        internal DisplayMetrics Metrics { get; }

        internal bool PurchasesPaid { get; private set; }

        private Activity Top => _stack.LastOrDefault();

        // For tests only: from now on the billing stand-in answers every purchase as paid.
        public void AnswerPurchasesPaid() => PurchasesPaid = true;

        // Runs one console command and returns the screen after it.
        public string Run(string command)
        {
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "screen";
            string arg = words.Length > 2 ? words[2] : null;
            Perform(() =>
            {
                View view = null;
                if (verb is "tap" or "type" or "key" or "swipe" && (view = Find(words.Length > 1 ? words[1] : "")) == null)
                {
                    return;
                }

                switch (verb)
                {
                    case "tap":
                        Touch(view, 0.5f, 0.5f);
                        break;
                    case "type" when view is EditText edit && edit.Enabled:
                        Top.Focus = edit;
                        edit.Text += arg;
                        edit.SetSelection(edit.Text.Length);
                        break;
                    case "key" when arg is "enter" or "volume_up" or "volume_down":
                        Top.Focus = view;
                        var code = arg == "enter" ? Keycode.Enter : arg == "volume_up" ? Keycode.VolumeUp : Keycode.VolumeDown;
                        view.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, code));
                        view.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, code));
                        break;
                    case "swipe" when arg is "left" or "right":
                        Touch(view, arg == "left" ? 0.8f : 0.2f, arg == "left" ? 0.2f : 0.8f);
                        break;
                    case "ok":
                    case "cancel":
                        ClickDialog(verb == "ok");
                        break;
                    case "back":
                        if (_dialogs.Count > 0)
                        {
                            _dialogs.RemoveAt(_dialogs.Count - 1);
                        }
                        else if (Top != null)
                        {
                            Finish(Top);
                        }

                        break;
                    case "screen":
                        break;
                    default:
                        Event("cannot do: " + command);
                        break;
                }
            });
            return Screen();
        }

        // The user leaves the app: every activity is paused and destroyed.
        public void Close()
        {
            Perform(() => _stack.ToList().ForEach(Finish));
        }

        public string Screen()
        {
            var screen = new StringBuilder();
            if (Top == null)
            {
                screen.AppendLine("(the app is closed)");
            }
            else
            {
                string label = Top.GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
                screen.AppendLine("== " + label + (Top.Title != label ? ": " + Top.Title : "") + " ==");
                foreach (var view in Top.Shown().Where(v => v.Id != 0))
                {
                    screen.AppendLine("  " + Describe(view));
                }
            }

            foreach (var dialog in _dialogs)
            {
                screen.AppendLine("[dialog] " + dialog.TitleText);
                screen.AppendLine(string.Concat((dialog.Message ?? "").Split('\n').Select(line => "  " + line + "\n"))
                    + (dialog.PositiveText != null ? "  ok: " + dialog.PositiveText : "") + (dialog.NegativeText != null ? "  cancel: " + dialog.NegativeText : ""));
            }

            _events.ForEach(e => screen.AppendLine(e));
            _events.Clear();
            return screen.ToString();
        }

        internal void Event(string text) => _events.Add(text);

        internal void Post(Action work) => _looper.Post(_ => work(), null);

        internal string ResourceName(int id) => _names[id].Substring(_names[id].IndexOf('/') + 1);

        internal string String(int id) => _strings[ResourceName(id)];

        internal void ShowDialog(AlertDialog dialog) => _dialogs.Add(dialog);

        internal void AdjustVolume(Android.Media.Stream stream, int direction, bool showUi)
        {
            _musicVolume = Math.Clamp(_musicVolume + direction, 0, 15);
            Event("volume: " + stream + " " + _musicVolume + "/15" + (showUi ? " (panel shown)" : ""));
        }

        internal void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                // Another app opens; the player then comes back to this one.
                Event("opened: " + intent);
                // The visit to the other app calls only pause and then resume on the top activity.
                // Android would also stop and restart it.
                Post(() =>
                {
                    Top?.PerformPause();
                    Top?.PerformResume();
                });
                return;
            }

            Post(() =>
            {
                Top?.OnWindowFocusChanged(false);
                if (Top?.Resumed == true)
                {
                    Top.PerformPause();
                }

                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                activity.Title = intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label;
                _stack.Add(activity);
                activity.PerformCreate();
                activity.PerformResume();
                activity.OnWindowFocusChanged(true);
            });
        }

        internal void Finish(Activity activity) => Post(() =>
        {
            if (!_stack.Contains(activity))
            {
                return;
            }

            bool wasTop = activity == Top;
            _stack.Remove(activity);
            _dialogs.RemoveAll(d => d.Owner == activity);
            if (activity.Resumed)
            {
                activity.OnWindowFocusChanged(false);
                activity.PerformPause();
            }

            // The finished activity is destroyed before the one beneath it resumes. Android
            // resumes the new top activity first and destroys the old one afterwards.
            activity.PerformDestroy();
            if (wasTop && Top != null)
            {
                Top.PerformResume();
                Top.OnWindowFocusChanged(true);
            }
        });

        internal View Inflate(int layoutId, Context context) => Inflate(ResourceName(layoutId), context);

        private View Inflate(string layout, Context context) =>
            Inflate(XElement.Load(Path.Combine(AppDir, "Resources", "layout", layout + ".xml")), context);

        private View Inflate(XElement element, Context context)
        {
            string tag = element.Name.LocalName;
            if (tag == "include")
            {
                return Inflate(((string)element.Attribute("layout")).Substring("@layout/".Length), context);
            }

            var type = tag.Contains('.') ? _app.GetType(tag, true)
                : typeof(View).Assembly.GetType("Android.Widget." + tag) ?? typeof(View).Assembly.GetType("Android.Views." + tag, true);
            var view = (View)(type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) })?.Invoke(new object[] { context, null })
                              ?? Activator.CreateInstance(type, true));
            view.Context = context;
            string Attribute(string name) => (string)element.Attribute(AndroidNs + name);
            // Only the id, text, tag and visibility attributes are read, and every other attribute
            // of the element is ignored. Resource references are resolved only in @string/ text,
            // so a tag written as a reference stays as its literal string.
            if (Attribute("id") is string id)
            {
                view.Id = _ids[id.Substring(id.IndexOf("id/"))];
            }

            if (Attribute("text") is string text && view is TextView textView)
            {
                textView.Text = text.StartsWith("@string/") ? _strings[text.Substring(8)] : text;
            }

            view.Tag = Attribute("tag");
            view.Visibility = Attribute("visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Inflate(child, context));
            }

            return view;
        }

        private View Find(string name)
        {
            var view = _ids.TryGetValue("id/" + name, out int id) ? Top?.Shown().FirstOrDefault(v => v.Id == id) : null;
            if (_dialogs.Count > 0 || view == null || view.Visibility != ViewStates.Visible)
            {
                Event(_dialogs.Count > 0 ? "a dialog is open: ok, cancel or back" : "no view " + name + " on the screen");
                return null;
            }

            if (!view.Enabled)
            {
                Event(name + " is disabled");
            }

            return view;
        }

        // A tap, or a swipe from one fraction of the view's width to another.
        private void Touch(View view, float from, float to)
        {
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, from * view.Width, 0, 0));
            if (from != to)
            {
                view.DispatchTouchEvent(MotionEvent.Obtain(0, 50, MotionEventActions.Move, (from + to) / 2 * view.Width, 0, 0));
            }

            view.DispatchTouchEvent(MotionEvent.Obtain(0, 100, MotionEventActions.Up, to * view.Width, 0, 0));
        }

        private void ClickDialog(bool positive)
        {
            var dialog = _dialogs.LastOrDefault();
            var handler = positive ? dialog?.Positive : dialog?.Negative;
            if ((positive ? dialog?.PositiveText : dialog?.NegativeText) == null)
            {
                Event("no such dialog button");
                return;
            }

            _dialogs.Remove(dialog);
            handler?.Invoke(dialog, new DialogClickEventArgs(positive ? -1 : -2));
        }

        private string Describe(View view)
        {
            var text = new StringBuilder(ResourceName(view.Id) + " " + view.GetType().Name);
            if (view is TextView textView)
            {
                text.Append(" \"" + textView.Text.Replace("\n", "\\n") + "\"");
                text.Append(textView.TopDrawable != null ? " drawable " + textView.TopDrawable.Name : "");
            }

            text.Append(view.Visibility == ViewStates.Gone ? " gone" : view.Visibility == ViewStates.Invisible ? " invisible" : "");
            text.Append(view.Enabled ? "" : " disabled");
            text.Append(view is RadioButton { Checked: true } ? " checked" : "");
            text.Append(view is ImageView { Image: not null } image ? " image " + image.Image : "");
            text.Append(view.ScrollX != 0 || view.ScrollY != 0 ? " scroll " + view.ScrollX + "," + view.ScrollY : "");
            return text.ToString();
        }

        // Runs work on the UI thread, then what it posts, until all is done or ten seconds pass.
        // An exception that the app lets through closes the app, as a crash does on Android.
        private void Perform(Action work)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_looper);
            try
            {
                Post(work);
                _looper.Pump(TimeSpan.FromSeconds(10));
            }
            catch (Exception e)
            {
                Event("crash: " + e);
                _stack.Clear();
                _dialogs.Clear();
                _looper.Clear();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // The main looper: the UI thread's queue of posted work.
        private sealed class Looper : SynchronizationContext
        {
            private readonly BlockingCollection<(SendOrPostCallback Work, object State)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
            private int _operations;

            public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override void OperationStarted() => Interlocked.Increment(ref _operations);

            public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

            public override SynchronizationContext CreateCopy() => this;

            public void Pump(TimeSpan limit)
            {
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (watch.Elapsed < limit)
                {
                    // Unlike Android's main looper, which never returns, this pump runs work on
                    // the calling thread and returns as soon as the queue is empty and no
                    // operation is counted. While an operation is counted, it waits up to 20 ms at
                    // a time for work posted from elsewhere. At the limit it stops even if work
                    // remains queued.
                    if (_queue.TryTake(out var item, Volatile.Read(ref _operations) > 0 ? 20 : 0))
                    {
                        item.Work(item.State);
                    }
                    else if (Volatile.Read(ref _operations) == 0)
                    {
                        return;
                    }
                }
            }

            public void Clear()
            {
                while (_queue.TryTake(out _))
                {
                }

                _operations = 0;
            }
        }
    }
}
