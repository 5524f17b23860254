/*
 * Shows one logo puzzle, takes the player's guess, and sells hints and an auto-resolve for coins.
 * OnCreate sets orientation and input mode by screen size, then Initialize reads the level and
 * logo indices from the intent, looks up the Logo, decodes its image from assets, finds the views
 * and wires the handlers. The Logo object and PlayerHandler.Instance are the shared state: hint
 * handlers ask PlayerHandler for hint text, then UpdateUIElements redraws the hint buttons and
 * coin count from them. Guesses arrive through the check button or the Enter key via KeyListener
 * and go to HandleTextEntered, which grades them, updates counters and saves. On large screens a
 * keyboard made of buttons edits the answer field, and TouchListener consumes touches on that
 * field.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Media;
using Android.Util;
using AndroidX.Core.Content;
using Microsoft.AppCenter.Analytics;
using ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace LogoQuiz3DAndroid
{
	[SuppressMessage("ReSharper", "InconsistentNaming")]
    [Activity(Label = "Logo")]
	public class Question : Activity
	{
		/// <summary>
		/// Localized text shown in place of hint text when PlayerHandler returns the literal
		/// "noCoins"; it is read in OnCreate before any handler can fire.
		/// </summary>
		private string _noCoins;

		/// <summary>
		/// Set once in OnCreate from IsXLargeScreen; it picks orientation and dialog style, and
		/// whether the button keyboard and delete image get wired.
		/// </summary>
		private bool _isTablet;

		/// <summary>
		/// Read from the intent and used as direct indices into LevelHandler.Levels and its Logos,
		/// and passed to PlayerHandler and LevelHandler calls.
		/// </summary>
		private int _level;
		private int _logoID;

		/// <summary>
		/// Drawable put on a hint button once that hint is open; UpdateUIElements applies it.
		/// </summary>
		private Drawable _hintActiveImage;

		private Button _showHint;
		private Button _checkButton;
		private Button _showHint2;

		private EditText _answer;

		private TextView _coinsAvailable;

		private LinearLayout _hintButtons;
		private LinearLayout _completedInfo;

		private TextView _answeredTitle;
		private TextView _answeredContent;

		private Button _storeButton;
		private Button _resolveButton;
		private Button _shareButton;

		private ImageView _answerFeedback;

		private ImageView _imageView;
		private ImageView _imageDelete;

		public Logo Logo { get; private set; }

		private Bitmap _image;

		/// <summary>
		/// Analytics event name built in Initialize, with a one-based level number, e.g. level
		/// index 0 gives "Level 1: " followed by the logo's first title.
		/// </summary>
		private string _trackingId;

        protected override void OnCreate(Bundle savedInstanceState)
        {
	        _noCoins = GetString(Resource.String.noCoins);

            base.OnCreate(savedInstanceState);

            // remove title
            RequestWindowFeature(WindowFeatures.NoTitle);

            // Phones are locked to portrait and pan the window for the soft keyboard; tablets use
            // landscape and keep the soft keyboard hidden, since they enter text with the button
            // keyboard.
            _isTablet = this.IsXLargeScreen();

            if (!_isTablet)
            {
	            RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
	            Window.SetSoftInputMode(SoftInput.AdjustPan);
            } else
            {
	            RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Landscape;
	            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
            }

            _hintActiveImage = ContextCompat.GetDrawable(this, Resource.Drawable.hint_bgActive);

            // Initialize runs after RequestWindowFeature because window features must be requested
            // before SetContentView, which Initialize calls.
            Initialize();
        }

		protected override void OnResume()
		{
			// Runs each time the activity returns to the front, so coin and hint changes made
			// while it was hidden show up; on first start this repeats the call Initialize already
			// made.
			UpdateUIElements();

			base.OnResume();
		}

		private void Initialize()
        {
            // Missing extras default to 0; an index outside the level or logo lists throws at the
            // lookup below.
            _level = this.Intent.GetIntExtra("level", 0);
            _logoID = this.Intent.GetIntExtra("logo", 0);

            Logo = LevelHandler.Levels[_level].Logos[_logoID];

            _trackingId = "Level " + (_level + 1) + ": " + Logo.Titles[0];

            // tablet layout
            if (!this.IsXLargeScreen())
            {
                SetContentView(Resource.Layout.view_question);
            }
            else
            {
                SetContentView(Resource.Layout.view_question2);
            }

            // load image
            _imageView = FindViewById<ImageView>(Resource.Id.imageView_image);

            // Asset path is "Logos/levels/<level index>/<image name>", e.g. level 3 reads from
            // "Logos/levels/3/".
            var assets = Assets.Open("Logos/levels/" + _level + "/" + Logo.Image);

            // InScaled with InDensity at the 160 dpi baseline and InTargetDensity at the device
            // density scales the bitmap to the screen; on a 320 dpi device it decodes at twice the
            // stored pixel size.
            var options = new BitmapFactory.Options() { InScaled = true, InDensity = (int)DisplayMetricsDensity.Default, InTargetDensity = (int)Resources.DisplayMetrics.DensityDpi };

			var outPadding = new Rect();
            _image = BitmapFactory.DecodeStream(assets, outPadding, options);

			// The asset stream is closed once decoding ends; the decoded bitmap stays in _image
			// for the view.
			assets.Close();

            _imageView.SetImageBitmap(_image);

            _answer = FindViewById<EditText>(Resource.Id.editText_Answer);

            _showHint = FindViewById<Button>(Resource.Id.button_showHint);
            _showHint2 = FindViewById<Button>(Resource.Id.button_showHint2);

            _completedInfo = FindViewById<LinearLayout>(Resource.Id.linearLayout_completedInfo);

            _hintButtons = FindViewById<LinearLayout>(Resource.Id.linearLayout_hintButtons);

            // left menu
            _checkButton = FindViewById<Button>(Resource.Id.button_checkAnswer);

            _coinsAvailable = FindViewById<TextView>(Resource.Id.textView_coinsAvailable);

            // answered info
            _answeredTitle = FindViewById<TextView>(Resource.Id.textView_answeredTitle);
            _answeredContent = FindViewById<TextView>(Resource.Id.textView_answeredContent);
            _storeButton = FindViewById<Button>(Resource.Id.button_store);
            _resolveButton = FindViewById<Button>(Resource.Id.button_resolveIt);

            _answerFeedback = FindViewById<ImageView>(Resource.Id.imageView_answerfeedback);

            _imageDelete = FindViewById<ImageView>(Resource.Id.imageDeleteAnswer);

			// share button
            _shareButton = FindViewById<Button>(Resource.Id.button_share);

			// Must come after every FindViewById above, because it writes to the hint buttons, the
			// resolve button and the coin label.
			UpdateUIElements();

	        // if answered, show already completed information
	        if (Logo.Completed)
	        {
		        // A completed logo hides all input and hint controls and shows its first title
		        // with Hint1 as the answered info.
		        _showHint.Visibility = ViewStates.Gone;
		        _answer.Visibility = ViewStates.Gone;
				_answeredTitle.Text = Logo.Titles[0];
				_answeredContent.Text = Logo.Hint1;
				_completedInfo.Visibility = ViewStates.Visible;
				_hintButtons.Visibility = ViewStates.Gone;
				_checkButton.Visibility = ViewStates.Gone;

				if (_isTablet)
				{
					// These two containers are looked up only here, for the tablet layout.
					var leftMenu = FindViewById<LinearLayout>(Resource.Id.linearLayout_leftMenu);
					var titleContainer = FindViewById<LinearLayout>(Resource.Id.linearLayout_titleContainer);

					titleContainer.Visibility = ViewStates.Gone;
					leftMenu.Visibility = ViewStates.Gone;

					_imageDelete.Visibility = ViewStates.Gone;

					titleContainer.Dispose();
					leftMenu.Dispose();
				}
	        }

	        _shareButton.Click += delegate(object sender, EventArgs args)
	        {
		        Analytics.TrackEvent(_trackingId, new Dictionary<string, string>
		        {
			        ["Action"] = "Share click"
		        });

		        // For example, with level 14 and package 2 this gives levelInPackage = 2, so the link
		        // ends in "2/2-<logoID>.png".
		        var levelInPackage = _level - LevelSelect.NumLevels * LevelHandler.SelectedPackage;
		        // The link is appended to the localized share text and logged under the "logourl"
		        // tag before the send intent is built.
		        var shareUrl = "http://www.logoshare.example/Media/Default/LogoQuiz/Win8Share/" + LevelHandler.SelectedPackage + "/" + levelInPackage + "-" + _logoID + ".png";

		        global::Android.Util.Log.Debug("logourl", shareUrl);

		        var intent = new Intent(Intent.ActionSend);
		        intent.SetType("text/plain");
		        intent.PutExtra(Intent.ExtraText, GetString(Resource.String.share_text) + " " + shareUrl);

		        // The chooser lets the user pick which app receives the plain-text share.
		        StartActivity(Intent.CreateChooser(intent, GetString(Resource.String.share)));
	        };

	        _storeButton.Click += delegate(object sender, EventArgs args)
	        {
		        StartActivity(typeof(StoreGoogle));
	        };

	        _showHint.Click += delegate(object s, EventArgs args)
	        {
		        // Hint state is read before GetHint, since GetHint may open the hint; this way the
		        // analytics event fires only on the first opening, not on each later view.
		        var wasOpen = false;

		        if (Logo.Hint1Open)
		        {
			        wasOpen = true;
		        }

		        SoundHandler.Play(SoundHandler.Sounds.Click);

		        var textToInject = PlayerHandler.Instance.GetHint(_level, _logoID, 1, this);

		        // GetHint signals too few coins with the literal "noCoins", which is swapped for
		        // the localized message; no analytics event is sent in that case.
		        if (textToInject == "noCoins")
		        {
			        textToInject = _noCoins;
		        } else
		        {
			        if (!wasOpen)
			        {
				        Analytics.TrackEvent(_trackingId, new Dictionary<string, string>
				        {
					        ["HintUsed"] = "1"
				        });
			        }
		        }

		        UpdateUIElements();

		        // The first hint uses the large-content message box, the second hint the regular
		        // one.
		        MessageBox.ShowMessageBoxLargeContent(this, GetString(Resource.String.hint), textToInject, _isTablet);
	        };

	        // Same flow as the first hint button, asking GetHint for hint 2 and tracking "2".
	        _showHint2.Click += delegate(object s, EventArgs args)
	        {
		        var wasOpen = false;

		        if (Logo.Hint2Open)
		        {
			        wasOpen = true;
		        }

		        SoundHandler.Play(SoundHandler.Sounds.Click);

		        var textToInject = PlayerHandler.Instance.GetHint(_level, _logoID, 2, this);

		        // not enough coins
		        if (textToInject == "noCoins")
		        {
			        textToInject = _noCoins;
		        }
		        else
		        {
			        if (!wasOpen)
			        {
				        Analytics.TrackEvent(_trackingId, new Dictionary<string, string>
				        {
					        ["HintUsed"] = "2"
				        });
			        }
		        }

		        UpdateUIElements();

		        MessageBox.ShowMessageBox(this, GetString(Resource.String.title), textToInject, _isTablet);
	        };

	        // Auto-resolve asks GetHint for hint 3 and puts the returned text into the answer
	        // field instead of a dialog; the player still has to check it.
	        _resolveButton.Click += delegate(object s, EventArgs args)
	        {
		        var wasOpen = false;

		        if (Logo.HintResolveOpen)
		        {
			        wasOpen = true;
		        }

		        SoundHandler.Play(SoundHandler.Sounds.Click);

		        var textToInject = PlayerHandler.Instance.GetHint(_level, _logoID, 3, this);

		        // not enough coins
		        if (textToInject == "noCoins")
		        {
			        MessageBox.ShowMessageBox(this, GetString(Resource.String.auto_resolve), _noCoins, _isTablet);
			        // Returning here skips UpdateUIElements, so the resolve button and coin count
			        // stay as they were.
			        return;
		        }

		        if (!wasOpen)
		        {
			        Analytics.TrackEvent(_trackingId, new Dictionary<string, string>
			        {
				        ["HintUsed"] = "AutoResolve"
			        });
		        }

		        // Grading does not happen here; it waits for the check button or the Enter key.
		        _answer.Text = textToInject;

		        UpdateUIElements();

	        };

	        _checkButton.Click += delegate
	        {
				HandleTextEntered();
	        };

	        // The key listener calls back into HandleTextEntered on Enter, so it holds this
	        // activity.
	        _answer.SetOnKeyListener(new KeyListener(this));

	        // The delete image and the button keyboard exist only in the tablet layout, so they
	        // are wired only there.
	        if (_isTablet)
	        {
		        _imageDelete.Click += delegate
		        {
			        _answer.Text = string.Empty;
		        };

		        HandleKeyboardInput();
	        }
        }

		/// <summary>
		/// Only ever switches buttons to the active image and never back, so a hint once open stays
		/// marked for the life of the activity.
		/// </summary>
		private void UpdateUIElements()
		{
			if (Logo.Hint1Open)
			{
				_showHint.SetCompoundDrawablesWithIntrinsicBounds(null, _hintActiveImage, null, null);
			}

			if (Logo.Hint2Open)
			{
				_showHint2.SetCompoundDrawablesWithIntrinsicBounds(null, _hintActiveImage, null,
					null);
			}

			if (Logo.HintResolveOpen)
			{
				_resolveButton.SetCompoundDrawablesWithIntrinsicBounds(null, _hintActiveImage,
					null, null);
			}

			// Invariant culture keeps the coin count free of locale-specific digit grouping.
			_coinsAvailable.Text = PlayerHandler.Instance.Coins.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Drops the last character whatever the caret position and puts the caret at the end; an
		/// empty field only plays the click sound.
		/// </summary>
		private void RemoveOnCorrectPosition()
		{
			SoundHandler.Play(SoundHandler.Sounds.Click);

			if (_answer.Text.Length > 0)
			{
				_answer.Text = _answer.Text.Substring(0, _answer.Text.Length - 1);
				_answer.SetSelection(_answer.Text.Length);
			}
		}

		private void HandleKeyboardInput()
		{
			// TouchListener returns true for every touch, so taps on the field are consumed by it.
			_answer.SetOnTouchListener(new TouchListener());

			// The character each button inserts is set by its handler here, not by the id name.
			var deleteKey = FindViewById<Button>(Resource.Id.button_qbutton);
			deleteKey.Click += ((s, e) => RemoveOnCorrectPosition());

			var qKey = FindViewById<Button>(Resource.Id.button_a);
			qKey.Click += ((s, e) => InsertTextOnCorrectPosition("Q"));

			var wKey = FindViewById<Button>(Resource.Id.button_ba);
			wKey.Click += ((s, e) => InsertTextOnCorrectPosition("W"));

			var eKey = FindViewById<Button>(Resource.Id.button_qb);
			eKey.Click += ((s, e) => InsertTextOnCorrectPosition("E"));

			var rKey = FindViewById<Button>(Resource.Id.button_va);
			rKey.Click += ((s, e) => InsertTextOnCorrectPosition("R"));

			var tKey = FindViewById<Button>(Resource.Id.button_ta);
			tKey.Click += ((s, e) => InsertTextOnCorrectPosition("T"));

			var yKey = FindViewById<Button>(Resource.Id.button_bb);
			yKey.Click += ((s, e) => InsertTextOnCorrectPosition("Y"));

			var uKey = FindViewById<Button>(Resource.Id.button_vb);
			uKey.Click += ((s, e) => InsertTextOnCorrectPosition("U"));

			var iKey = FindViewById<Button>(Resource.Id.button_e);
			iKey.Click += ((s, e) => InsertTextOnCorrectPosition("I"));

			var oKey = FindViewById<Button>(Resource.Id.button_o);
			oKey.Click += ((s, e) => InsertTextOnCorrectPosition("O"));

			var pKey = FindViewById<Button>(Resource.Id.button_p);
			pKey.Click += ((s, e) => InsertTextOnCorrectPosition("P"));

			var aKey = FindViewById<Button>(Resource.Id.button_aa);
			aKey.Click += ((s, e) => InsertTextOnCorrectPosition("A"));

			var sKey = FindViewById<Button>(Resource.Id.button_sa);
			sKey.Click += ((s, e) => InsertTextOnCorrectPosition("S"));

			var dKey = FindViewById<Button>(Resource.Id.button_da);
			dKey.Click += ((s, e) => InsertTextOnCorrectPosition("D"));

			var fKey = FindViewById<Button>(Resource.Id.button_fa);
			fKey.Click += ((s, e) => InsertTextOnCorrectPosition("F"));

			var gKey = FindViewById<Button>(Resource.Id.button_ga);
			gKey.Click += ((s, e) => InsertTextOnCorrectPosition("G"));

			var hKey = FindViewById<Button>(Resource.Id.button_ha);
			hKey.Click += ((s, e) => InsertTextOnCorrectPosition("H"));

			var jKey = FindViewById<Button>(Resource.Id.button_ja);
			jKey.Click += ((s, e) => InsertTextOnCorrectPosition("J"));

			var kKey = FindViewById<Button>(Resource.Id.button_ka);
			kKey.Click += ((s, e) => InsertTextOnCorrectPosition("K"));

			var lKey = FindViewById<Button>(Resource.Id.button_la);
			lKey.Click += ((s, e) => InsertTextOnCorrectPosition("L"));

			var minus = FindViewById<Button>(Resource.Id.button_minus);
			minus.Click += ((s, e) => InsertTextOnCorrectPosition("&"));

			var space = FindViewById<Button>(Resource.Id.button_space);
			space.Click += ((s, e) => InsertTextOnCorrectPosition(" "));

			var zKey = FindViewById<Button>(Resource.Id.button_za);
			zKey.Click += ((s, e) => InsertTextOnCorrectPosition("Z"));

			var xKey = FindViewById<Button>(Resource.Id.button_xa);
			xKey.Click += ((s, e) => InsertTextOnCorrectPosition("X"));

			var cKey = FindViewById<Button>(Resource.Id.button_ca);
			cKey.Click += ((s, e) => InsertTextOnCorrectPosition("C"));

			var vKey = FindViewById<Button>(Resource.Id.button_vaa);
			vKey.Click += ((s, e) => InsertTextOnCorrectPosition("V"));

			var bKey = FindViewById<Button>(Resource.Id.button_baa);
			bKey.Click += ((s, e) => InsertTextOnCorrectPosition("B"));

			var nKey = FindViewById<Button>(Resource.Id.button_na);
			nKey.Click += ((s, e) => InsertTextOnCorrectPosition("N"));

			var mKey = FindViewById<Button>(Resource.Id.button_ma);
			mKey.Click += ((s, e) => InsertTextOnCorrectPosition("M"));

			var one = FindViewById<Button>(Resource.Id.button_one);
			one.Click += ((s, e) => InsertTextOnCorrectPosition("1"));

			var two = FindViewById<Button>(Resource.Id.button_two);
			two.Click += ((s, e) => InsertTextOnCorrectPosition("2"));

			var three = FindViewById<Button>(Resource.Id.button_three);
			three.Click += ((s, e) => InsertTextOnCorrectPosition("3"));
		}

		/// <summary>
		/// Inserts at the caret and moves it one place right, e.g. "ABD" with the caret at 2 and
		/// "C" gives "ABCD" with the caret at 3; the single-step move matches every caller, as each
		/// passes one character.
		/// </summary>
		private void InsertTextOnCorrectPosition(string textToInsert)
		{
			SoundHandler.Play(SoundHandler.Sounds.Click);

			var start = _answer.SelectionStart;
			_answer.Text = _answer.Text.Insert(start, textToInsert);
			_answer.SetSelection(start + 1);
		}

		/// <summary>
		/// Last text sent to analytics, so checking the same text again is not tracked twice.
		/// </summary>
		private string _lastEntered = string.Empty;

		public void HandleTextEntered()
		{
			var text = _answer.Text;
			var isCorrect = string.Empty;

			// False and Almost show a feedback image, play the fail sound and bump their counters;
			// Correct adds 10 to TotalCoinsEarned, marks the logo resolved, records the answer
			// with PlayerHandler and shows the completion box.
			switch (Logo.IsTitleCorrect(text))
			{
				case (Logo.CorrectEntered.False):
					isCorrect = "false";
					_answerFeedback.Visibility = ViewStates.Visible;
					_answerFeedback.SetImageResource(Resource.Drawable.wrong);
					SoundHandler.Play(SoundHandler.Sounds.Failed);
					Config.FalseTitlesEntered++;
					Config.Save();
					break;
				case (Logo.CorrectEntered.Correct):
					Config.TotalCoinsEarned += 10;
					isCorrect = "true";
					Config.Save();
					SoundHandler.Play(SoundHandler.Sounds.OK);
					LevelHandler.MarkLogoResolved(_level, _logoID);
					PlayerHandler.Instance.InsertCorrectAnswer();
					// Disabling the check button and the field keeps a solved logo from being
					// submitted again.
					_checkButton.Enabled = false;
					_answer.Enabled = false;
					MessageBox.ShowLogoCompletedMessageBox(this, _isTablet);
					break;
				case (Logo.CorrectEntered.Almost):
					isCorrect = "almost";
					_answerFeedback.Visibility = ViewStates.Visible;
					_answerFeedback.SetImageResource(Resource.Drawable.noteven);
					SoundHandler.Play(SoundHandler.Sounds.Failed);
					Config.AlmostTitlesEntered++;
					Config.Save();
					break;
			}

			// Flushed after every outcome, including one matching no case.
			Storage.Flush();

			// The text is lowercased when sent, but the repeat check compares it as typed, so a
			// change in case alone is tracked again.
			if (text != _lastEntered)
			{
				_lastEntered = text;

				Analytics.TrackEvent(_trackingId, new Dictionary<string, string>
				{
					["IsCorrect"] = isCorrect,
					["UserEntered"] = text.ToLower()
				});
			}
		}
	}

	/// <summary>
	/// Returns true for every touch, consuming it before the view it is attached to handles it.
	/// </summary>
	public class TouchListener : Java.Lang.Object, View.IOnTouchListener
	{
		public bool OnTouch(View v, MotionEvent e)
		{
			return true;
		}
	}

	/// <summary>
	/// Key listener for the answer field: Enter submits the guess through the activity, and volume
	/// keys adjust the music stream.
	/// </summary>
	public class KeyListener : Java.Lang.Object, View.IOnKeyListener
	{
		private readonly Question _activity;
		private readonly AudioManager _audio;

		public KeyListener(Question activity)
		{
			_activity = activity;
			// The audio manager is fetched once here and reused for each volume key press.
			_audio = (AudioManager)activity.GetSystemService(Context.AudioService);
		}

		public bool OnKey(View v, Keycode keyCode, KeyEvent e)
		{
			// Only the key-down of Enter submits, so one press grades once; the key-up falls
			// through and returns false.
			if ((keyCode == Keycode.Enter) && (e.Action == KeyEventActions.Down))
			{
				_activity.HandleTextEntered();
				return true;
			}

			// Volume keys are handled here because this listener consumes them while the field has
			// focus. They adjust the music stream and show the system volume panel, once a press.
			if ((keyCode == Keycode.VolumeDown) && (e.Action == KeyEventActions.Down))
			{
				_audio.AdjustStreamVolume(Stream.Music, Adjust.Lower, VolumeNotificationFlags.ShowUi);
				return true;
			}

			if ((keyCode == Keycode.VolumeUp) && (e.Action == KeyEventActions.Down))
			{
				_audio.AdjustStreamVolume(Stream.Music, Adjust.Raise, VolumeNotificationFlags.ShowUi);
				return true;
			}

			// All other keys return false, so the field handles them as usual.
			return false;
		}
	}
}
