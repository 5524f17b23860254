/*
 * Keeps the game's counters and a few settings. The five counters live in memory: Initialize loads
 * them from Storage and Save writes them back. IsFullVersion and PlayerName go to Storage on every
 * get and set. Reset clears every logo's flags and the counters, then resets the player and
 * recomputes LevelHandler's totals. The incentive methods pay coins only while their key is unset
 * in Storage. Nothing here reaches the disk until Storage.Flush runs.
 */
using System.Linq;

namespace LogoQuiz3DAndroid
{
    public static class Config
    {
        // Coins given once for the like and once for the rating.
        public const int IncentiveCoins = 20;

        public static readonly bool IsDev = false;

        /// <summary>
        /// Set only by Initialize and never stored; it is the count passed in, not one read from
        /// Storage.
        /// </summary>
        public static int TotalTitles { get; private set; }

        public static int FalseTitlesEntered { get; set; }

        public static int AlmostTitlesEntered { get; set; }

        public static int TotalCoinsEarned { get; set; }

        public static int TotalCoinsSpent { get; set; }

        public static int TotalHintsUsed { get; set; }

        /// <summary>
        /// Neither scroll position is loaded by Initialize or written by Save, so both last only
        /// while the process runs.
        /// </summary>
        public static int LevelScrollPositionX { get; set; }

        public static int LevelScrollPositionY { get; set; }

        // Set only by a paid purchase in the store.
        public static bool IsFullVersion
        {
            // Any other stored value, or none, reads as false.
            get { return Storage.LoadInfo("fullVersion") == "1"; }
            set { Storage.SaveInfo("fullVersion", value ? "1" : "0"); }
        }

        public static string PlayerName
        {
            // The default "Player" is only returned, not written back, so it is used until a name
            // is set.
            get { return Storage.LoadInfo("playerName") ?? "Player"; }
            set { Storage.SaveInfo("playerName", value); }
        }

        /// <summary>
        /// Before this runs the counters are 0; a counter whose stored text is missing or not a
        /// number also starts at 0.
        /// </summary>
        public static void Initialize(int totalTitles)
        {
            TotalTitles = totalTitles;
            FalseTitlesEntered = LoadCount("falseTitlesEntered");
            AlmostTitlesEntered = LoadCount("almostTitlesEntered");
            TotalCoinsEarned = LoadCount("totalCoinsEarned");
            TotalCoinsSpent = LoadCount("totalCoinsSpent");
            TotalHintsUsed = LoadCount("totalHintsUsed");
        }

        /// <summary>
        /// Writes only into Storage's in-memory values; the file changes on the next Storage.Flush.
        /// </summary>
        public static void Save()
        {
            Storage.SaveInfo("falseTitlesEntered", FalseTitlesEntered.ToString());
            Storage.SaveInfo("almostTitlesEntered", AlmostTitlesEntered.ToString());
            Storage.SaveInfo("totalCoinsEarned", TotalCoinsEarned.ToString());
            Storage.SaveInfo("totalCoinsSpent", TotalCoinsSpent.ToString());
            Storage.SaveInfo("totalHintsUsed", TotalHintsUsed.ToString());
        }

        /// <summary>
        /// All progress and coins start over; a purchase, the name and the rewards already given stay.
        /// </summary>
        public static void Reset()
        {
            // Reads LevelHandler.Levels, so LevelHandler.Initialize must have run first.
            foreach (var logo in LevelHandler.Levels.SelectMany(l => l.Logos))
            {
                logo.Completed = logo.Hint1Open = logo.Hint2Open = logo.HintResolveOpen = false;
            }

            FalseTitlesEntered = AlmostTitlesEntered = TotalCoinsEarned = TotalCoinsSpent = TotalHintsUsed = 0;
            Save();
            PlayerHandler.Instance.Reset();
            // Run after the flags are cleared so that TotalCompleted and the per-pack counts drop
            // to 0.
            LevelHandler.ComputeTotalCompletedTitles();
        }

        public static void PlayerFBLiked()
        {
            GiveIncentive("playerFBLiked");
        }

        public static void PlayerRated()
        {
            GiveIncentive("playerRated");
        }

        private static void GiveIncentive(string key)
        {
            // Any stored value, even "0", counts as already given, so a second call adds no coins.
            if (Storage.LoadInfo(key) != null)
            {
                return;
            }

            Storage.SaveInfo(key, "1");
            PlayerHandler.Instance.Coins += IncentiveCoins;
            PlayerHandler.Instance.Save();
        }

        private static int LoadCount(string key)
        {
            // int.TryParse gives false for null, so a key never saved yields 0.
            return int.TryParse(Storage.LoadInfo(key), out var count) ? count : 0;
        }
    }
}
