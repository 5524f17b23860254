/*
 * Shows alert dialogs with a single OK button, which either just closes the dialog or also ends
 * the calling activity.
 */
using Android.App;

namespace LogoQuiz3DAndroid
{
    public static class MessageBox
    {
        public static void ShowMessageBox(Activity activity, string title, string message, bool isTablet)
        {
            // The OK handler is empty; pressing the button dismisses the dialog and nothing else
            // happens.
            new AlertDialog.Builder(activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton("OK", (s, e) => { })
                .Create()
                .Show();
        }

        public static void ShowMessageBoxLargeContent(Activity activity, string title, string content, bool isTablet)
        {
            // Gives the same dialog as ShowMessageBox.
            ShowMessageBox(activity, title, content, isTablet);
        }

        // Shown on a correct answer; its OK returns to the level.
        public static void ShowLogoCompletedMessageBox(Activity activity, bool isTablet)
        {
            // Finish ends the activity passed in, so pressing OK also closes that screen.
            new AlertDialog.Builder(activity)
                .SetTitle(activity.GetString(Resource.String.correctTitle))
                .SetMessage(activity.GetString(Resource.String.correctMessage))
                .SetPositiveButton("OK", (s, e) => activity.Finish())
                .Create()
                .Show();
        }
    }
}
