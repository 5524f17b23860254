// Stand-ins for the outside services: AppCenter (analytics and crashes go to the device's log),
// MAUI's Platform.Init and AndroidX's ContextCompat.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// The app secret is ignored and nothing is sent; only the service names reach the device's
        /// log.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) =>
            Device.Current.Event("appcenter: started " + string.Join(", ", services.Select(s => s.Name)));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Device.Current.Event("analytics: " + name + " " + string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(p => p.Key + "=" + p.Value)));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    // The device logs every crash itself.
    public static class Crashes
    {
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle)
        {
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Android.Content.Context context, int id) =>
            new Android.Graphics.Drawables.Drawable { Name = Device.Current.ResourceName(id) };
    }
}
