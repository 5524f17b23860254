// Stand-in for Mono.Android's Android.App: activities run on the stand-in device (StandIn.Device).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        private View _content;
        internal View Focus;
        internal bool Resumed;

        public Intent Intent { get; set; }

        public string Title { get; set; }

        public ScreenOrientation RequestedOrientation { get; set; }

        public Window Window { get; } = new Window();

        public IWindowManager WindowManager => Device.Current;

        public View CurrentFocus => Focus ?? Shown().OfType<EditText>().FirstOrDefault();

        /// <summary>
        /// These lifecycle methods are empty here, so an override that skips the base call still
        /// runs; Android throws SuperNotCalledException instead.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        /// <summary>
        /// Always true here, even after SetContentView, where Android throws instead.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void SetContentView(int layoutResID) => _content = Device.Current.Inflate(layoutResID, this);

        public T FindViewById<T>(int id) where T : View => (T)Shown(true).FirstOrDefault(v => v.Id == id);

        public void Finish() => Device.Current.Finish(this);

        internal void PerformCreate() => OnCreate(null);

        internal void PerformResume()
        {
            Resumed = true;
            OnResume();
        }

        internal void PerformPause()
        {
            Resumed = false;
            OnPause();
        }

        internal void PerformDestroy() => OnDestroy();

        // The views in layout order; unless all is asked, not the children of a gone or invisible view.
        internal IEnumerable<View> Shown(bool all = false)
        {
            var pending = new Stack<View>(_content == null ? new View[0] : new[] { _content });
            while (pending.Count > 0)
            {
                var view = pending.Pop();
                yield return view;
                if (view is ViewGroup group && (all || view.Visibility == ViewStates.Visible))
                {
                    for (int i = group.ChildCount - 1; i >= 0; i--)
                    {
                        pending.Push(group.GetChildAt(i));
                    }
                }
            }
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        internal Activity Owner;
        internal string TitleText;
        internal string Message;
        internal string PositiveText;
        internal string NegativeText;
        internal EventHandler<DialogClickEventArgs> Positive;
        internal EventHandler<DialogClickEventArgs> Negative;

        public void Show() => Device.Current.ShowDialog(this);

        public class Builder
        {
            private readonly AlertDialog _dialog = new AlertDialog();

            public Builder(Context context)
            {
                // Only an Activity works here and any other context throws InvalidCastException,
                // while Android accepts any Context.
                _dialog.Owner = (Activity)context;
            }

            public Builder SetTitle(string title)
            {
                _dialog.TitleText = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.PositiveText = text;
                _dialog.Positive = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.NegativeText = text;
                _dialog.Negative = handler;
                return this;
            }

            public AlertDialog Create() => _dialog;
        }
    }
}
