// Stand-in for Mono.Android's Android.Graphics, .Media, .Net, .OS and .Util: only the members
// that the app calls.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using StandIn;

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
        private readonly int _width;
        private readonly int _height;

        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            _width = right - left;
            _height = bottom - top;
        }

        public int Width() => _width;

        public int Height() => _height;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal string Source { get; set; }
    }

    public static class BitmapFactory
    {
        // Reads a PNG's size from its header and scales it by the densities, as Android does;
        // anything else decodes to null.
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            // The outPadding argument is never filled in, and the returned bitmap holds no pixels,
            // only a source name and a size.
            var header = new byte[24];
            if (stream.ReadAtLeast(header, 24, false) < 24 || header[1] != 'P' || header[2] != 'N' || header[3] != 'G')
            {
                return null;
            }

            int width = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16));
            int height = BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20));
            if (opts != null && opts.InScaled && opts.InDensity > 0 && opts.InTargetDensity > 0)
            {
                width = width * opts.InTargetDensity / opts.InDensity;
                height = height * opts.InTargetDensity / opts.InDensity;
            }

            string source = stream is FileStream file ? Path.GetRelativePath(Path.Combine(Device.Current.AppDir, "Assets"), file.Name) : null;
            return new Bitmap { Source = source + " " + width + "x" + height };
        }

        public class Options : Java.Lang.Object
        {
            public bool InScaled { get; set; }

            public int InDensity { get; set; }

            public int InTargetDensity { get; set; }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal string Name { get; set; }
    }
}

namespace Android.Media
{
    public enum Stream
    {
        Music = 3
    }

    public enum Adjust
    {
        Lower = -1,
        Raise = 1
    }

    [Flags]
    public enum VolumeNotificationFlags
    {
        ShowUi = 1
    }

    public class AudioManager : Java.Lang.Object
    {
        public void AdjustStreamVolume(Stream streamType, Adjust direction, VolumeNotificationFlags flags) =>
            Device.Current.AdjustVolume(streamType, (int)direction, flags.HasFlag(VolumeNotificationFlags.ShowUi));
    }

    public class SoundPool : Java.Lang.Object
    {
        private readonly List<string> _sounds = new List<string>();

        public SoundPool(int maxStreams, Stream streamType, int srcQuality)
        {
        }

        // As on Android, a sound that can't be loaded gets id 0, which plays nothing.
        public int Load(Context context, int resId, int priority)
        {
            string name = Device.Current.ResourceName(resId);
            if (Directory.GetFiles(Path.Combine(Device.Current.AppDir, "Resources", "raw"), name + ".*").Length == 0)
            {
                return 0;
            }

            _sounds.Add(name);
            return _sounds.Count;
        }

        public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            // Android's play returns a new stream id. This stub returns the sound id itself, so a
            // caller sees the same number for both.
            if (soundID < 1 || soundID > _sounds.Count)
            {
                return 0;
            }

            Device.Current.Event("sound: " + _sounds[soundID - 1]);
            return soundID;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private string _uri;

        public static Uri Parse(string uriString) => new Uri { _uri = uriString };

        public override string ToString() => _uri;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }

        public DisplayMetricsDensity DensityDpi { get; set; }
    }

    public enum DisplayMetricsDensity { Default = 160 }

    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            // Android's Log.d returns the number of bytes written, while this stub always returns
            // 0.
            Device.Current.Event("log: D/" + tag + ": " + msg);
            return 0;
        }
    }
}
