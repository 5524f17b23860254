/*
 * Shows the how-to-play layout in portrait with no title bar, with its image partly faded.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Media;
using Android.Content.PM;
using Android.Content.Res;

namespace LogoQuiz3DAndroid
{
    [Activity(Label = "How to play")]
    public class HowToPlay:SuperActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);

            RequestedOrientation = ScreenOrientation.Portrait;

            SetContentView(Resource.Layout.how_to_play);

            ImageView imgView = FindViewById<ImageView>(Resource.Id.imageView1);
            // 150 / 255f is about 0.59. The f keeps the division in floating point, where integer
            // division would give 0.
            imgView.Alpha = 150 / 255f;
        }
    }
}
