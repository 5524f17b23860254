/*
 * Opens outside apps through Android intents: a web URL, the store page for a package id built
 * from a fixed prefix and a game name, or a mail chooser. All three methods start intents from the
 * static Activity, which the entry activity sets once. A missing handler app gives a short toast
 * instead of a crash.
 */
namespace CalraTo.Web
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Net;
    using Android.Util;
    using Android.Views;
    using Android.Widget;

    internal class WebUtilities
    {
        /// <summary>
        /// This is the context that all three methods use to start intents, so it must be set
        /// before any of them is called.
        /// </summary>
        public static Activity Activity { get; set; }

        public static void OpenUrl(string url)
        {
            try
            {
                // A null Activity raises a plain Exception, which the ActivityNotFoundException
                // catch below does not take, so it reaches the caller.
                if (Activity == null)
                {
                    throw new Exception("Activity not set in game entry point");
                }

                Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                Intent intent = new Intent(Intent.ActionView, uri);
                // NewTask starts the viewer in its own task.
                intent.AddFlags(ActivityFlags.NewTask);
                Activity.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(Activity, "Webbrowser not found.", ToastLength.Short).Show();
            }
        }

        public static void OpenMarketReview(string gameName)
        {
            try
            {
                if (Activity == null)
                {
                    throw new Exception("Activity not set in game entry point");
                }

                // The package id is the fixed prefix plus gameName, so the name must be the last
                // package segment.
                string url = "market://details?id=com.quizstudio."+gameName;
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                Activity.StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(Activity, "Webbrowser not found.", ToastLength.Short).Show();
            }
        }

        public static void OpenEmail(string mail, string subject)
        {
            try
            {
                if (Activity == null)
                {
                    throw new Exception("Activity not set in game entry point");
                }

                Intent email = new Intent(Intent.ActionSend);
                email.SetType("message/rfc822");

                // Recipient...
                email.PutExtra(Intent.ExtraEmail, new String[] { mail });
                email.PutExtra(Intent.ExtraSubject, subject);

                Activity.StartActivity(Intent.CreateChooser(email, "Send mail..."));
            }
            catch (System.Exception)
            {
                // This catch takes every exception, including the null Activity case, so the toast
                // falls back to the application context when Activity is null.
                Toast.MakeText(Activity ?? Application.Context, "There are no email clients installed.", ToastLength.Short).Show();
            }
        }
    }
}
