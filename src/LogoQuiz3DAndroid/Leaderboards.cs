/*
 * Shows the online leaderboard. On creation it submits the stored player name and the total
 * completed count through OnlineStats, and the change button resubmits under a newly typed name.
 * While a submission runs, the button is disabled and the middle column shows a loading text.
 * UpdateUI writes the three result columns and the player position and re-enables the button, and
 * a failure shows an error text instead.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Graphics;
using Android.Media;
using Android.Content.PM;
using Android.Content.Res;
using ExtensionMethods;

namespace LogoQuiz3DAndroid
{
    [Activity(Label = "Leaderboards")]
    public class Leaderboards: SuperActivity
    {
        /// <summary>
        /// The three text columns of the result list. A failure message goes to the middle one.
        /// </summary>
        TextView _col1;
        TextView _col2;
        TextView _col3;
        EditText _playerName;
        TextView _playerPositionText;
        Button _changeButton;

        /// <summary>
        /// async void: the awaits below run on the UI thread, and exceptions are caught locally
        /// because none can reach a caller; a failure is shown in the list.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);

            if (!this.IsXLargeScreen())
            {
                RequestedOrientation = ScreenOrientation.Portrait;
                SetContentView(Resource.Layout.leaderboards);
            }
            else
            {
                RequestedOrientation = ScreenOrientation.Landscape;
                SetContentView(Resource.Layout.leaderboards_tablet);
            }
            _col1 = FindViewById<TextView>(Resource.Id.col1);
            _col2 = FindViewById<TextView>(Resource.Id.col2);
            _col3 = FindViewById<TextView>(Resource.Id.col3);
            _playerName = FindViewById<EditText>(Resource.Id.Name);
            _playerPositionText = FindViewById<TextView>(Resource.Id.PlayerPositionAmount);
            _changeButton = FindViewById<Button>(Resource.Id.ChangeName);

            _playerName.Text = Config.PlayerName;
            _changeButton.Click += async(object sender, EventArgs args) => {
                try
                {
                    _col1.Text = "";
                    _col2.Text = GetString(Resource.String.leaderboardloading);
                    _col3.Text = "";

                    _changeButton.Enabled = false;
                    string name = _playerName.Text;
                    // The name is stored before submitting, so it is kept even if the submission
                    // fails.
                    Config.PlayerName = name;
                    // On success the button stays disabled here, and only UpdateUI or a failure
                    // enables it again.
                    await OnlineStats.SubmitHighscore(name, LevelHandler.TotalCompleted, this);
                    InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.NotAlways);
                }
                catch (System.Exception)
                {
                    _col2.Text = GetString(Resource.String.leaderboardFailed);
                    _changeButton.Enabled = true;
                }
            };

            try
            {
                _changeButton.Enabled = false;
                // Keeps the soft keyboard hidden when the screen opens.
                Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
                await OnlineStats.SubmitHighscore(Config.PlayerName, LevelHandler.TotalCompleted, this);
            }
            catch (System.Exception)
            {
                _col2.Text = GetString(Resource.String.leaderboardFailed);
                _changeButton.Enabled = true;
            }
        }

        /// <summary>
        /// Public so that code outside this class can show results. It writes the columns as given
        /// and re-enables the change button that each submission disabled. For example, playerPos 3
        /// shows the position text followed by a space and 3.
        /// </summary>
        public void UpdateUI(string col1,string col2, string col3,int playerPos)
        {
            _col1.Text = col1;
            _col2.Text = col2;
            _col3.Text = col3;

            _playerPositionText.Text = GetString(Resource.String.leaderoardsPlayerPosition) + " " +playerPos.ToString();

            _changeButton.Enabled = true;
        }
    }
}
