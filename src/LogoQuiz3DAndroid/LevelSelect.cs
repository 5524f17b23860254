/*
 * Shows the six level tiles of the currently selected package and starts the level screen for a
 * tile that has been unlocked. On normal screens it uses a portrait horizontal pager kept in step
 * with a radio group: swiping checks the matching radio button, and checking a radio button
 * scrolls the pager. Extra-large screens get a landscape layout without that pairing. The global
 * level index is always the tile's position plus the selected package times NumLevels. OnResume
 * recomputes completed-title totals and refreshes each tile's text and image, and OnDestroy clears
 * the shared static view references.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Views;

namespace LogoQuiz3DAndroid
{
  using ExtensionMethods;

  [Activity(Label = "Level Select")]
  public class LevelSelect : SuperActivity
  {
    /// <summary>
    /// Static so the nested listener classes, which hold no reference to the activity, can reach
    /// the views; both fields are assigned only on the non-extra-large path.
    /// </summary>
    private static HorizontalPager _mPager;
    private static RadioGroup _mRadioGroup;
    /// <summary>
    /// Tiles per package, which is also the stride between packages in LevelHandler.Levels; package
    /// 2 covers global indices 12 to 17.
    /// </summary>
    public const int NumLevels = 6;

    protected override void OnCreate(Bundle bundle) 
    {
      base.OnCreate(bundle);

      RequestWindowFeature(WindowFeatures.NoTitle);

      if(!this.IsXLargeScreen())
      {
        SetContentView(Resource.Layout.LevelSelect);
        RequestedOrientation = ScreenOrientation.Portrait;

        _mPager = FindViewById<HorizontalPager>(Resource.Id.HorizontalPagerRef);
        // The two listeners call each other's view, so each change of screen or radio button is
        // mirrored on the other control.
        var changedListener = new OnCheckedChangedListener();

        var switchListener = new OnScreenSwitchListener();
        _mPager.setOnScreenSwitchListener(switchListener);

        _mRadioGroup = FindViewById<RadioGroup>(Resource.Id.HorizontalPagerSelector);
        _mRadioGroup.SetOnCheckedChangeListener(changedListener);
      }
      else
      {
        // No pager or radio group is wired on this branch, so the static fields keep whatever
        // value they already held.
        SetContentView(Resource.Layout.LevelSelect_XLarge);
        RequestedOrientation = ScreenOrientation.Landscape;
      }
      
      ImageView levelImage1 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect1);
      ImageView levelImage2 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect2);
      ImageView levelImage3 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect3);
      ImageView levelImage4 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect4);
      ImageView levelImage5 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect5);
      ImageView levelImage6 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect6);

      ImageView[] levelImages =
      {
        levelImage1, levelImage2, levelImage3, levelImage4, levelImage5, levelImage6
      };

      // Every tile shares one handler, which tells tiles apart by their Tag rather than by which
      // view raised the event.
      for(int i = 0; i < NumLevels; i++)
      {
        levelImages[i].Click += LevelSelect_Click;
      }
    }

    private void LevelSelect_Click(Object sender, EventArgs e)
    {
      // Tag must parse as an integer local index; with Tag "2" and SelectedPackage 1 this gives 2
      // + 1 * 6 = 8.
      int sendingLevel = Convert.ToInt32(((ImageView)sender).Tag.ToString()) + LevelHandler.SelectedPackage * NumLevels;
      // A level unlocks once the package's completed-title total reaches Needed; equality counts
      // as unlocked, so Needed 5 with 5 completed opens it.
      if(LevelHandler.Levels[sendingLevel].Needed <= LevelHandler.GetTotalCompletedTitles(LevelHandler.SelectedPackage))
      {
        Intent levelScreenIntent = new Intent(this, typeof(LevelScreen));

        SoundHandler.Play(SoundHandler.Sounds.Click);

        // Zero out the scroll position
        Config.LevelScrollPositionX = 0;
        Config.LevelScrollPositionY = 0;

        // The global index, not the tile's local index, is passed under the "level" key.
        levelScreenIntent.PutExtra("level", sendingLevel);
        StartActivity(levelScreenIntent);
      }
      else
      {
        SoundHandler.Play(SoundHandler.Sounds.Failed);
      }      
    }
    
    protected override void OnResume()
    {
      base.OnResume();

      // Totals are recomputed before any tile is drawn, so counts changed while another screen was
      // open show up when this activity comes back.
      LevelHandler.ComputeTotalCompletedTitles();

      TextView levelText1 = this.FindViewById<TextView>(Resource.Id.Level1Text);
      TextView levelText2 = this.FindViewById<TextView>(Resource.Id.Level2Text);
      TextView levelText3 = this.FindViewById<TextView>(Resource.Id.Level3Text);
      TextView levelText4 = this.FindViewById<TextView>(Resource.Id.Level4Text);
      TextView levelText5 = this.FindViewById<TextView>(Resource.Id.Level5Text);
      TextView levelText6 = this.FindViewById<TextView>(Resource.Id.Level6Text);

      TextView[] levelText =
      {
        levelText1, levelText2, levelText3, levelText4, levelText5, levelText6
      };    
      
      ImageView levelImage1 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect1);
      ImageView levelImage2 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect2);
      ImageView levelImage3 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect3);
      ImageView levelImage4 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect4);
      ImageView levelImage5 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect5);
      ImageView levelImage6 = this.FindViewById<ImageView>(Resource.Id.ImageLevelSelect6);

      ImageView[] levelImages =
      {
        levelImage1, levelImage2, levelImage3, levelImage4, levelImage5, levelImage6
      };

      for(int i = 0; i < NumLevels; i++)
      {
        // Iterate through each level and set it
        var currentLevel = i + LevelHandler.SelectedPackage * NumLevels;

        // The local index i picks the views, while currentLevel picks the level data; with package
        // 1 and i = 0 this reads Levels[6].
        SetLevelText(currentLevel, LevelHandler.Levels[currentLevel], levelText[i], levelImages[i]);
      }
    }

    /// <summary>
    /// Uses the same unlock rule as LevelSelect_Click, so a tile shown as locked also plays the
    /// failed sound when tapped.
    /// </summary>
    private void SetLevelText(int level, Level levelData, TextView text, ImageView image)
    {     
      // If we don't have enough titles completed
      if(LevelHandler.Levels[level].Needed > LevelHandler.GetTotalCompletedTitles(LevelHandler.SelectedPackage))
      {
        // Always positive on this branch; Needed 10 with 7 completed shows 3.
        int titlesNeeded = LevelHandler.Levels[level].Needed - LevelHandler.GetTotalCompletedTitles(LevelHandler.SelectedPackage);  
        text.Text = string.Format(GetString(Resource.String.NeedMoreTitlesToUnlock), titlesNeeded);
      }
      else
      {
        // Only unlocked tiles have their image replaced with the star, so locked tiles keep the
        // image set by the layout.
        image.SetImageResource(Resource.Drawable.star);
        text.Text = string.Format(GetString(Resource.String.TitleCompletedCount), levelData.NumCompleted, levelData.Total);
      }
    }
    
    /// <summary>
    /// Runs before base.OnDestroy so the references are cleared even if the base teardown throws.
    /// </summary>
    protected override void OnDestroy()
    {
      // The statics would otherwise keep this activity's views, and the activity, alive.
      _mPager = null;
      _mRadioGroup = null;
      base.OnDestroy();
    }

    private class OnScreenSwitchListener : HorizontalPager.OnScreenSwitchListener
    {
      public void onScreenSwitched(int screen)
      {
        // Screens 0 to 5 map one-to-one onto the six radio buttons; any other index is ignored and
        // leaves the selection unchanged.
        switch(screen)
        {
          case 0:
            _mRadioGroup.Check(Resource.Id.radioLevels1);
            break;
          case 1:
            _mRadioGroup.Check(Resource.Id.radioLevels2);
            break;
          case 2:
            _mRadioGroup.Check(Resource.Id.radioLevels3);
            break;
          case 3:
            _mRadioGroup.Check(Resource.Id.radioLevels4);
            break;
          case 4:
            _mRadioGroup.Check(Resource.Id.radioLevels5);
            break;
          case 5:
            _mRadioGroup.Check(Resource.Id.radioLevels6);
            break;
        }
      }
    }

    private class OnCheckedChangedListener : Java.Lang.Object, RadioGroup.IOnCheckedChangeListener
    {
      /// <summary>
      /// The inverse of the screen-switch mapping, with the second argument true to request an
      /// animated scroll; unknown ids do nothing.
      /// </summary>
      public void OnCheckedChanged(RadioGroup group, int checkedId)
      {
        switch(checkedId)
        {
          case Resource.Id.radioLevels1:
            _mPager.setCurrentScreen(0, true);
            break;
          case Resource.Id.radioLevels2:
            _mPager.setCurrentScreen(1, true);
            break;
          case Resource.Id.radioLevels3:
            _mPager.setCurrentScreen(2, true);
            break;
          case Resource.Id.radioLevels4:
            _mPager.setCurrentScreen(3, true);
            break;
          case Resource.Id.radioLevels5:
            _mPager.setCurrentScreen(4, true);
            break;
          case Resource.Id.radioLevels6:
            _mPager.setCurrentScreen(5, true);
            break;
        }
      }
    }
  }
}
