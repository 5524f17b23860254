/*
 * Runs the main menu. On creation it loads the level data from two XML assets and sizes the saved
 * config to the total title count. It then registers itself for the web helpers, reports a start
 * to the online stats, and picks portrait or landscape by screen size. Initialize loads the phone
 * or tablet layout and wires the buttons, and some handlers exist only on tablets. RefreshUI
 * rewrites the level-pack progress and the coin count on creation, on every resume and after a
 * data reset, so the counters follow progress made in other screens.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Media;
using CalraTo.Web;
using ExtensionMethods;
using System.Globalization;
using Android.Content.PM;

namespace LogoQuiz3DAndroid
{
    using Microsoft.AppCenter;
    using Microsoft.AppCenter.Crashes;
    using Microsoft.AppCenter.Analytics;
    using Java.Lang;

    [Activity(Label = "3D Logo Quiz", MainLauncher = true)]
    public class Activity1 : SuperActivity
    {
        /// <summary>
        /// Set once in OnCreate from IsXLargeScreen. It selects the tablet-only handlers in
        /// Initialize and is passed to every message box.
        /// </summary>
        private bool _isTablet;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SoundHandler.Initialize(this);

            
            // Prefix of the asset folder that holds Data.xml and Data2.xml, read from the string
            // resources.
            string filePre = this.GetString(Resource.String.FilePre);
            // Window features must be requested before any content is set, and Initialize sets the
            // content later.
            this.RequestWindowFeature(WindowFeatures.NoTitle);

            System.IO.Stream dataStream = this.Assets.Open(filePre + "/Data.xml");
            System.IO.Stream data2Stream = this.Assets.Open(filePre + "/Data2.xml");
            LevelHandler.Initialize(new List<System.IO.Stream>(){ dataStream, data2Stream });
            // Config.Initialize takes the title total, so it must run after LevelHandler has read
            // both files.
            Config.Initialize(LevelHandler.GetTotalTitlesCount());

            // Set before Initialize wires any button that opens a URL or store page.
            WebUtilities.Activity = this;

            if (!Config.IsDev)
            {
                // Sends 1 here and 0 in OnDestroy, both skipped when Config.IsDev is true.
                OnlineStats.InsertWebService(1);
            }

            // Phone screens lock to portrait and xlarge screens to landscape. Initialize repeats
            // the same test to pick the layout.
            if (!this.IsXLargeScreen())
            {
                _isTablet = false;
                RequestedOrientation = ScreenOrientation.Portrait;
            }
            else
            {
                _isTablet = true;
                RequestedOrientation = ScreenOrientation.Landscape;
            }

            // Hands this activity and the saved state to the MAUI platform layer.
            Microsoft.Maui.ApplicationModel.Platform.Init(this, savedInstanceState);
            // Analytics starts before Initialize wires the handlers that call TrackEvent.
            AppCenter.Start("YOUR_APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));
            Initialize();
        }

        protected override void OnResume()
        {
            // Also runs on the first start right after Initialize, and again on each return from
            // any screen started here, so the progress text and coins stay current.
            RefreshUI();
            base.OnResume();
        }

        protected override void OnDestroy()
        {
            if (!Config.IsDev)
            {
                // Pairs with the 1 sent in OnCreate.
                OnlineStats.InsertWebService(0);
            }

            base.OnDestroy();
        }

        private void Initialize()
        {
            // The tablet layout holds buttons, such as the logo images and btnGalvalio, that only
            // get handlers in the _isTablet branch below.
            if (!this.IsXLargeScreen())
            {
                SetContentView(Resource.Layout.mainscreen);
            }
            else
            {
                SetContentView(Resource.Layout.mainscreen_tablet);
            }

            // Texts are filled before the handlers are wired. Both layouts must contain btnLevels,
            // btnLevels2 and txtCoins.
            RefreshUI();

            Button btnLevels = FindViewById<Button>(Resource.Id.btnLevels);
            Button btnLevels2 = FindViewById<Button>(Resource.Id.btnLevels2);
            
            ImageView btnImageLevels = FindViewById<ImageView>(Resource.Id.logotypeImage);
            ImageView btnImageLevels2 = FindViewById<ImageView>(Resource.Id.logotypeImage2);

            Button btnPrivacy = FindViewById<Button>(Resource.Id.btnPrivacy);
            Button btnReset = FindViewById<Button>(Resource.Id.btnReset);
            Button btnHowToPlay = FindViewById<Button>(Resource.Id.btnHowToPlay);
            Button btnGalvalio = FindViewById<Button>(Resource.Id.btnGalvalio);
            Button btnFacebook = FindViewById<Button>(Resource.Id.btnFacebook);
            Button btnSoundButton = FindViewById<Button>(Resource.Id.btnSoundButton);
            Button btnTwitter = FindViewById<Button>(Resource.Id.btnTwitter);
            Button btnStore = FindViewById<Button>(Resource.Id.btnStore);
            Button btnFacebookIncentivized = FindViewById<Button>(Resource.Id.btnFacebookIncentivized);
            Button btnRateIncentivized = FindViewById<Button>(Resource.Id.btnRateIncentivized);
            Button btnGalvalioWebsite = FindViewById<Button>(Resource.Id.btnGalvalioWebsite);
            Button btnLeaderboards = FindViewById<Button>(Resource.Id.btnLeaderboards);

            // Both intents are built once and reused by every click. The package choice is set on
            // LevelHandler.SelectedPackage before each start rather than put on the intent.
            Intent intent = new Intent(this, typeof(LevelSelect));
            Intent intentHowToPlay = new Intent(this, typeof(HowToPlay));

            btnSoundButton.Text = SoundHandler.Enabled ? GetString(Resource.String.soundON) : GetString(Resource.String.soundOFF);

            btnLeaderboards.Click += delegate
            {
                SoundHandler.Play(SoundHandler.Sounds.Click);
                StartActivity(typeof(Leaderboards));
            };

            btnSoundButton.Click += delegate(object b, EventArgs e)
                {
                    // The flag flips before the click sound. The ON label and the OK sound follow
                    // only when sound is now on.
                    SoundHandler.Enabled = !SoundHandler.Enabled;
                    SoundHandler.Play(SoundHandler.Sounds.Click);

                    if (SoundHandler.Enabled)
                    {
                        btnSoundButton.Text = this.GetString(Resource.String.soundON);
                        SoundHandler.Play(SoundHandler.Sounds.OK);
                    }
                    else
                    {
                        btnSoundButton.Text = this.GetString(Resource.String.soundOFF);
                    }
                };

            btnLevels.Click += delegate
            {
                SoundHandler.Play(SoundHandler.Sounds.Click);
                LevelHandler.SelectedPackage = 0;
                StartActivity(intent);
            };

            btnLevels2.Click += delegate
            {
                SoundHandler.Play(SoundHandler.Sounds.Click);
                // Package 1 opens only in the full version. Otherwise a message about loading the
                // pack is shown and no screen starts.
                if (Config.IsFullVersion)
                {
                    LevelHandler.SelectedPackage = 1;
                    StartActivity(intent);
                }
                else
                {
                    MessageBox.ShowMessageBox(this, GetString(Resource.String.loadPackMessageTitle), GetString(Resource.String.loadPackMessage), _isTablet);
                }
            };

            if (_isTablet)
            {
                btnGalvalio.Click += delegate
                {
                    string title = this.GetString(Resource.String.info);

                    // Each % marker becomes one line break and each @ becomes a blank line. For
                    // example, message1%message2@ turns into message1, a new line, message2 and an
                    // empty line. The message strings themselves must not contain % or @, since
                    // Replace would change those too.
                    string content = this.GetString(Resource.String.message1) + "%" + this.GetString(Resource.String.message2)+"@";
                    // The space after this @ stays at the start of the message4 paragraph.
                    content = content + this.GetString(Resource.String.message3)+"@ ";
                    content = content + this.GetString(Resource.String.message4)+"@";
                    content = content + this.GetString(Resource.String.message5);

                    content = content.Replace("%", System.Environment.NewLine);
                    content = content.Replace("@", System.Environment.NewLine + System.Environment.NewLine);

                    SoundHandler.Play(SoundHandler.Sounds.Click);

                    MessageBox.ShowMessageBoxLargeContent(this, title, content, _isTablet);
                };

                // On tablets the guide shows in a large message box, while on phones the same
                // button opens the HowToPlay screen.
                btnHowToPlay.Click += delegate
                {
                    string title = this.GetString(Resource.String.howToTitle);
                    string content = this.GetString(Resource.String.howToText1)+"@";
                    content = content + this.GetString(Resource.String.howToText2)+"@";
                    content = content + this.GetString(Resource.String.howToText3);

                    content = content.Replace("@", System.Environment.NewLine + System.Environment.NewLine);

                    SoundHandler.Play(SoundHandler.Sounds.Click);
                    MessageBox.ShowMessageBoxLargeContent(this, title, content, _isTablet);
                };

                // The logo images repeat the two level-pack buttons, including the full-version
                // rule for package 1.
                btnImageLevels.Click += delegate
                {
                    SoundHandler.Play(SoundHandler.Sounds.Click);
                    LevelHandler.SelectedPackage = 0;
                    StartActivity(intent);
                };

                
                btnImageLevels2.Click += delegate
                {
                    SoundHandler.Play(SoundHandler.Sounds.Click);
                    if (Config.IsFullVersion)
                    {
                        LevelHandler.SelectedPackage = 1;
                        StartActivity(intent);
                    }
                    else
                    {
                        MessageBox.ShowMessageBox(this, GetString(Resource.String.loadPackMessageTitle), GetString(Resource.String.loadPackMessage), _isTablet);
                    }
                };
            }
            else
            {
                btnHowToPlay.Click += delegate
                {
                    Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "How to play clicked" } });
                    SoundHandler.Play(SoundHandler.Sounds.Click);
                    StartActivity(intentHowToPlay);
                };
            }

            #region Always shown
            // The handlers in this region are wired on both layouts, so each of these buttons must
            // exist in both.
            btnFacebook.Click += delegate
            {
                Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "Normal FB clicked" } });
                SoundHandler.Play(SoundHandler.Sounds.Click);
                WebUtilities.OpenUrl("https://social.example/logoquiz");
            };

            btnGalvalioWebsite.Click += delegate
            {
                Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "Quizstudio Website clicked" } });
                SoundHandler.Play(SoundHandler.Sounds.Click);
                WebUtilities.OpenUrl("http://www.quizstudio.example");
            };


            btnFacebookIncentivized.Click += delegate
            {
                Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "Incentiviced FB clicked" } });
                SoundHandler.Play(SoundHandler.Sounds.Click);
                // The like is recorded before the link opens, so it counts even when no browser is
                // found.
                Config.PlayerFBLiked();
                WebUtilities.OpenUrl("https://social.example/logoquiz");
            };

            btnRateIncentivized.Click += delegate
            {
                Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "Incentiviced Rate clicked" } });
                SoundHandler.Play(SoundHandler.Sounds.Click);
                // Likewise, the rating is recorded before the store page is requested.
                Config.PlayerRated();
                // Sent as the last segment of the store package id that OpenMarketReview builds.
                WebUtilities.OpenMarketReview("logoquiz3d");
            };

            btnTwitter.Click += delegate
            {
                Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "Twitter clicked" } });
                SoundHandler.Play(SoundHandler.Sounds.Click);
                WebUtilities.OpenUrl("https://microblog.example/quizstudio");
            };

            btnPrivacy.Click += delegate
            {
                Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "Privacy policy clicked" } });
                SoundHandler.Play(SoundHandler.Sounds.Click);
                WebUtilities.OpenUrl("http://www.quizstudio.example/privacypolicy");
            };

            btnStore.Click += delegate
            {
                SoundHandler.Play(SoundHandler.Sounds.Click);
                StartActivity(typeof(StoreGoogle));
            };

            // A named handler, since it builds two nested dialogs.
            btnReset.Click += resetData_Click;
            #endregion

        }

        private void RefreshUI()
        {
            #region LevelPacks
            // The views are looked up on each call, so this works when called from Initialize,
            // OnResume or the reset dialog.
            Button btnLevels = FindViewById<Button>(Resource.Id.btnLevels);
            Button btnLevels2 = FindViewById<Button>(Resource.Id.btnLevels2);

            TextView txtCoins = FindViewById<TextView>(Resource.Id.txtCoins);

            // With 12 of 40 titles done in package 0, the label shows the levels text, a line
            // break, then (12, the outOf text, 40). Package 1 fills the second button the same
            // way.
            btnLevels.Text = GetString(Resource.String.levels) + " " + "\n" + "(" + LevelHandler.GetTotalCompletedTitles(0).ToString() + " " + GetString(Resource.String.outOf) + " " + LevelHandler.GetTotalTitlesCount(0).ToString() + ")";
            btnLevels2.Text = GetString(Resource.String.levelPack) + " " + "\n" + "(" + LevelHandler.GetTotalCompletedTitles(1).ToString() + " " + GetString(Resource.String.outOf)+ " " + LevelHandler.GetTotalTitlesCount(1).ToString() + ")";

            // Formats the coin count with the invariant culture, independent of the device locale.
            txtCoins.Text = PlayerHandler.Instance.Coins.ToString(CultureInfo.InvariantCulture);
            #endregion
        }

        private void resetData_Click(object sender, EventArgs e)
        {
            Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "Reset data clicked" } });
            SoundHandler.Play(SoundHandler.Sounds.Click);
            // The reset runs only from the Yes button. No closes the dialog without changing
            // anything.
            var builder = new AlertDialog.Builder(this);

            builder.SetMessage(GetString(Resource.String.resetMessage));
            builder.SetPositiveButton(GetString(Resource.String.yes), (b, r) => 
            { 
                Analytics.TrackEvent("App", new Dictionary<string, string>() { { "Action", "All data reseted" } });
                SoundHandler.Play(SoundHandler.Sounds.Click); 
                // Config.Reset comes before RefreshUI so the labels show the cleared progress and
                // coins, and the second dialog confirms afterwards.
                Config.Reset();
                RefreshUI();
            
                var builder2 = new AlertDialog.Builder(this);
                builder2.SetMessage(GetString(Resource.String.resetMessageOK));
                builder2.SetPositiveButton("OK", (l, m) => { });

                builder2.Create().Show();
            });

            builder.SetNegativeButton(GetString(Resource.String.no), (b, t) => { });
            builder.Create().Show();

        }
    }
}
