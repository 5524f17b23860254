/*
 * Loads three sounds into a SoundPool once and plays them by enum value, checking the saved on/off
 * setting on each play.
 */
using Android.Content;
using Android.Media;

namespace LogoQuiz3DAndroid
{
    public static class SoundHandler
    {
        private static SoundPool _soundPool;
        private static int[] _soundIds;

        public enum Sounds
        {
            Click,
            OK,
            Failed
        }

        // Saved; on unless the player turned it off.
        public static bool Enabled
        {
            // Any stored value but "off", including none, reads as on.
            get { return Storage.LoadInfo("sound") != "off"; }
            set { Storage.SaveInfo("sound", value ? "on" : "off"); }
        }

        public static void Initialize(Context context)
        {
            // At most three sounds play at the same time.
            _soundPool = new SoundPool(3, Stream.Music, 0);
            // The order must match the Sounds enum, since Play uses (int)sound as the index here.
            _soundIds = new[]
            {
                _soundPool.Load(context, Resource.Raw.click, 1),
                _soundPool.Load(context, Resource.Raw.ok, 1),
                _soundPool.Load(context, Resource.Raw.failed, 1)
            };
        }

        public static void Play(Sounds sound)
        {
            // Before Initialize, nothing plays and nothing throws.
            if (Enabled && _soundPool != null)
            {
                _soundPool.Play(_soundIds[(int)sound], 1, 1, 0, 0, 1);
            }
        }
    }
}
