// Stand-in for Mono.Android's Android.Widget: only the members that the app calls.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using StandIn;

namespace Android.Widget
{
    public class TextView : View
    {
        private string _text = string.Empty;

        public virtual string Text
        {
            get => _text;
            set => _text = value ?? string.Empty;
        }

        internal Drawable TopDrawable { get; private set; }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => TopDrawable = top;
    }

    public class Button : TextView
    {
    }

    public class EditText : TextView
    {
        public int SelectionStart { get; private set; }

        // As on Android, new text puts the caret at its start.
        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                SetSelection(0);
            }
        }

        public void SetSelection(int index)
        {
            // Android throws a Java IndexOutOfBoundsException for a bad index, but this stub
            // throws ArgumentOutOfRangeException instead.
            if (index < 0 || index > Text.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "setSelection " + index + " out of " + Text.Length);
            }

            SelectionStart = index;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            ((Android.App.Activity)Context).Focus = this;
            SetSelection(Text.Length);
            return true;
        }
    }

    public class ImageView : View
    {
        internal string Image { get; private set; }

        public void SetImageBitmap(Bitmap bm) => Image = bm?.Source;

        public void SetImageResource(int resId) => Image = Device.Current.ResourceName(resId);
    }

    public class LinearLayout : ViewGroup
    {
    }

    public class HorizontalScrollView : ViewGroup
    {
        private float _downX;

        // A fling scrolls by the view's width.
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                _downX = e.GetX();
            }
            else if (e.Action == MotionEventActions.Up && e.GetX() != _downX)
            {
                // Scrolling is held at 0 on the left only. Android also stops at the end of the
                // content, which this stub never checks.
                ScrollTo(Math.Max(0, ScrollX + (e.GetX() < _downX ? Width : -Width)), ScrollY);
            }

            return true;
        }
    }

    public class RadioGroup : LinearLayout
    {
        private IOnCheckedChangeListener _listener;

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(RadioGroup group, int checkedId);
        }

        public int CheckedRadioButtonId { get; private set; } = -1;

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) => _listener = listener;

        public void Check(int id)
        {
            if (id == CheckedRadioButtonId)
            {
                return;
            }

            CheckedRadioButtonId = id;
            _listener?.OnCheckedChanged(this, id);
        }
    }

    public class RadioButton : Button
    {
        public bool Checked => (Parent as RadioGroup)?.CheckedRadioButtonId == Id;

        public override bool PerformClick()
        {
            (Parent as RadioGroup)?.Check(Id);
            return base.PerformClick();
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        private string _text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _text = text };

        public void Show() => Device.Current.Event("toast: " + _text);
    }
}
