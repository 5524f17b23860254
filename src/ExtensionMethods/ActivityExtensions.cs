using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace ExtensionMethods
{
    using Android.Content.Res;
    using Android.Util;

    static class ActivityExtensions
    {
        /// <summary>
        /// Decides between the phone and tablet layouts across the activities: a screen whose
        /// diagonal is at least 7 inches is xlarge. Any exception, such as missing window metrics,
        /// is treated as not xlarge, so callers fall back to the phone layout.
        /// </summary>
        public static bool IsXLargeScreen(this Activity activity)
        {
            try
            {
                int width = activity.WindowManager.CurrentWindowMetrics.Bounds.Width();
                int height = activity.WindowManager.CurrentWindowMetrics.Bounds.Height();

                DisplayMetrics dm = activity.Resources.DisplayMetrics;

                float x = dm.WidthPixels / dm.Xdpi;
                float y = dm.HeightPixels / dm.Ydpi;
                double screenInches = System.Math.Sqrt(System.Math.Pow(x, 2) + System.Math.Pow(y, 2));

                return screenInches >= 7;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
