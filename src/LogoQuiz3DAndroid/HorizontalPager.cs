/*
 * A ViewGroup that shows one child per page, a screen width apart. setCurrentScreen clamps the
 * index, scrolls there and tells the listener. A touch that ends more than a quarter width from
 * where it started moves one page.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace LogoQuiz3DAndroid
{
    /// <summary>
    /// Pages side by side, a screen wide each; a horizontal swipe moves one page.
    /// </summary>
    public class HorizontalPager : ViewGroup
    {
        private int _currentScreen;
        private float _downX;
        private OnScreenSwitchListener _onScreenSwitchListener;

        public HorizontalPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface OnScreenSwitchListener
        {
            void onScreenSwitched(int screen);
        }

        public void setOnScreenSwitchListener(OnScreenSwitchListener onScreenSwitchListener)
        {
            _onScreenSwitchListener = onScreenSwitchListener;
        }

        public void setCurrentScreen(int currentScreen, bool animate)
        {
            // Clamps to the children: with 3 children, 5 gives 2 and -1 gives 0; with none, Min
            // gives -1 and Max lifts it to 0.
            _currentScreen = Math.Max(0, Math.Min(currentScreen, ChildCount - 1));
            ScrollTo(_currentScreen * Width, 0);

            if (_onScreenSwitchListener != null)
            {
                _onScreenSwitchListener.onScreenSwitched(_currentScreen);
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                _downX = e.GetX();
            }
            else if (e.Action == MotionEventActions.Up && Math.Abs(e.GetX() - _downX) > Width / 4)
            {
                // A finger ending left of its start goes to the next page; with Width 800 the move
                // must exceed 200 pixels (integer division).
                setCurrentScreen(_currentScreen + (e.GetX() < _downX ? 1 : -1), true);
            }

            // Returning true for Down keeps the Up of the same gesture coming to this view.
            return true;
        }
    }
}
