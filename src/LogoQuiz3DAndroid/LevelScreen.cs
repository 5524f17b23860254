/*
 * Shows one level as a horizontal strip of 35 logo images. OnCreate reads the level index from the
 * intent and decodes each logo bitmap from the assets, then Initialize binds the bitmaps to fixed
 * image views and wires each click. OnResume shows a completion mark over each solved logo, so
 * answers given in the question screen appear on return. The scroll offset is saved to Config when
 * a logo opens and restored on each window focus change, and a full garbage collection runs on
 * every pause.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Util;
using System.Globalization;
using ExtensionMethods;

using Android.Content.PM;

namespace LogoQuiz3DAndroid
{
    [Activity(Label = "Level")]
    public class LevelScreen : SuperActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);

            // Phones get the portrait layout and xlarge screens the landscape tablet layout. Both
            // must hold the ids logo1 to logo35, logoActive1 to logoActive35 and scrollView.
            if (!this.IsXLargeScreen())
            {
                RequestedOrientation = ScreenOrientation.Portrait;
                SetContentView(Resource.Layout.level);
            }
            else
            {
                RequestedOrientation = ScreenOrientation.Landscape;
                SetContentView(Resource.Layout.level_tablet);
            }

            // Defaults to level 0 when the intent has no level extra. The value indexes
            // LevelHandler.Levels and the asset folder.
            _level = Intent.GetIntExtra("level", 0);
            // LoadImages must run first, since Initialize reads _images by view index.
            LoadImages();
            Initialize();
        }

        protected override void OnPause()
        {
            // Forces a collection of generations 0 through 2 each time the screen pauses, for
            // example when a logo opens the question screen.
            GC.Collect(2);
            base.OnPause();
        }

        private int _level;

        /// <summary>
        /// Decoded bitmaps in the same order as _logos, so index i in both lists is the same logo.
        /// </summary>
        private List<Bitmap> _images;
        private List<Logo> _logos;
        /// <summary>
        /// Completion marks in view order. OnResume pairs mark i with _logos[i].
        /// </summary>
        private List<ImageView> _logoCompletedViews;
        private HorizontalScrollView _scrollView;
        private void LoadImages()
        {
            _images = new List<Bitmap>();
            // _logos refers to the level's own Logos list, so Completed flags set on those entries
            // show up in OnResume.
            _logos = LevelHandler.Levels[_level].Logos;

            for (int i = 0; i < _logos.Count; i++)
            {
                // Each image file is named by its Logo entry inside the folder for the level
                // index, so level 2 reads from Logos/levels/2/.
                System.IO.Stream stream = this.Assets.Open("Logos/levels/" + _level.ToString() + "/" + _logos[i].Image);

                // InDensity is the default density of 160 dpi and InTargetDensity is the device
                // density, so with InScaled the bitmap is scaled by device dpi / 160. On a 320 dpi
                // screen, a 100 by 100 image decodes to 200 by 200.
                BitmapFactory.Options options = new BitmapFactory.Options()
                {
                    InScaled = true,
                    InDensity = (int)DisplayMetricsDensity.Default,
                    InTargetDensity = (int)Resources.DisplayMetrics.DensityDpi
                };

                Rect outPadding = new Rect();

                Bitmap bitmap = BitmapFactory.DecodeStream(stream, outPadding, options);

                // Closed once the bitmap is decoded, before the next asset is opened.
                stream.Close();

                _images.Add(bitmap);

            }


        }

        protected override void OnResume()
        {
            // _logoCompletedViews is filled in Initialize during OnCreate, which Android runs
            // before any OnResume.
            int i = 0;
            foreach (ImageView logoCompleted in _logoCompletedViews)
            {
                // Re-read on every resume, so a logo solved in the question screen shows its mark
                // when the player returns. The level needs at least 35 logos, since i runs over
                // all 35 marks.
                if (!_logos[i].Completed)
                {
                    logoCompleted.Visibility = ViewStates.Invisible;
                }
                else
                {
                    logoCompleted.Visibility = ViewStates.Visible;
                }

                i++;
            }

            base.OnResume();
        }

        private void Initialize()
        {
            // Level index 0 is titled with the level text and 1.
            Title = GetString(Resource.String.level) + " " + (_level + 1).ToString(CultureInfo.InvariantCulture);

            List<ImageView> _logoViews = new List<ImageView>();
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo1));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo2));

            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo3));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo4));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo5));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo6));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo7));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo8));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo9));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo10));

            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo11));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo12));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo13));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo14));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo15));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo16));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo17));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo18));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo19));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo20));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo21));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo22));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo23));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo24));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo25));

            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo26));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo27));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo28));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo29));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo30));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo31));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo32));

            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo33));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo34));
            _logoViews.Add(FindViewById<ImageView>(Resource.Id.logo35));

            // Kept as a field, unlike the image views, because OnResume updates these marks.
            _logoCompletedViews = new List<ImageView>();
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive1));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive2));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive3));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive4));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive5));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive6));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive7));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive8));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive9));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive10));

            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive11));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive12));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive13));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive14));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive15));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive16));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive17));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive18));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive19));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive20));

            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive21));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive22));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive23));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive24));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive25));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive26));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive27));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive28));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive29));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive30));

            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive31));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive32));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive33));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive34));
            _logoCompletedViews.Add(FindViewById<ImageView>(Resource.Id.logoActive35));

            int i = 0;
            foreach (ImageView _logoView in _logoViews)
            {
                _logoView.SetImageBitmap(_images[i]);
                // A copy per pass is needed because the lambda captures the variable itself, and i
                // ends at 35 after the loop. Without logoID, every click would pass 35.
                int logoID = i;
                _logoView.Click += (object sender, EventArgs args) => { NavigateToLogo(logoID); };
                i++;
            }

            _scrollView = FindViewById<HorizontalScrollView>(Resource.Id.scrollView);
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {

            base.OnWindowFocusChanged(hasFocus);

            // Runs on every focus change, whether focus is gained or lost, and reapplies the
            // offset saved in NavigateToLogo. Config holds one offset for all levels, so a level
            // opened after another starts at the offset saved last.
            _scrollView.ScrollTo(Config.LevelScrollPositionX, Config.LevelScrollPositionY);

        }

        private void NavigateToLogo(int logoID)
        {
            Intent nextScreen = new Intent(this, typeof(Question));
            SoundHandler.Play(SoundHandler.Sounds.Click);
            // The offset is saved before the question screen starts, so when focus returns here
            // the strip is restored to where the player left it.
            Config.LevelScrollPositionX = _scrollView.ScrollX;
            Config.LevelScrollPositionY = _scrollView.ScrollY;

            // The question screen receives the level and logo indexes as the level and logo
            // extras.
            nextScreen.PutExtra("level", _level);
            nextScreen.PutExtra("logo", logoID);
            this.StartActivity(nextScreen);
        }
    }
}
