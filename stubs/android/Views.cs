// Stand-in for Mono.Android's Android.Views and .Views.InputMethods: only the members that the app
// calls. The device delivers taps, swipes and keys as Android does: the touch or key listener
// first, then the view's own handling.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    [Flags]
    public enum SoftInput
    {
        StateAlwaysHidden = 3,
        AdjustPan = 0x20
    }

    public enum Keycode
    {
        VolumeUp = 24,
        VolumeDown = 25,
        Enter = 66
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        private float _x;

        public MotionEventActions Action { get; private set; }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { Action = action, _x = x };

        public float GetX() => _x;
    }

    public class Window : Java.Lang.Object
    {
        public void SetSoftInputMode(SoftInput mode)
        {
        }
    }

    public interface IWindowManager
    {
        WindowMetrics CurrentWindowMetrics { get; }
    }

    public class WindowMetrics : Java.Lang.Object
    {
        public WindowMetrics(Rect bounds)
        {
            Bounds = bounds;
        }

        public Rect Bounds { get; }
    }

    public class View : Java.Lang.Object
    {
        private IOnTouchListener _touchListener;
        private IOnKeyListener _keyListener;

        protected View()
        {
        }

        public View(Context context, IAttributeSet attrs)
        {
            Context = context;
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnKeyListener
        {
            bool OnKey(View v, Keycode keyCode, KeyEvent e);
        }

        public event EventHandler Click;

        public Context Context { get; internal set; }

        public int Id { get; set; }

        public object Tag { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public float Alpha { get; set; } = 1;

        public int ScrollX { get; private set; }

        public int ScrollY { get; private set; }

        // Without a layout pass every view on the stand-in is as wide as the screen.
        public int Width => Context.Resources.DisplayMetrics.WidthPixels;

        public ViewGroup Parent { get; internal set; }

        public IBinder WindowToken { get; } = new Binder();

        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;

        public void SetOnKeyListener(IOnKeyListener l) => _keyListener = l;

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up && Enabled)
            {
                PerformClick();
            }

            return true;
        }

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>
        /// Android consults the touch listener only while the view is enabled, but this stub calls
        /// it on a disabled view too.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e) => (_touchListener?.OnTouch(this, e) ?? false) || OnTouchEvent(e);

        /// <summary>
        /// Android falls back to the view's own key handling when there is no listener or it
        /// declines the key. Here the result is then simply false.
        /// </summary>
        public bool DispatchKeyEvent(KeyEvent e) => _keyListener?.OnKey(this, e.KeyCode, e) ?? false;
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup()
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => _children[index];

        public void AddView(View child)
        {
            _children.Add(child);
            child.Parent = this;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
