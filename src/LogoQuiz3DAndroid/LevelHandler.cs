/*
 * Loads the level packs from XML and keeps each logo's four flags in Storage. _packs groups the
 * levels by pack for per-pack counts, and Levels holds the same Level objects flattened in pack
 * order. A logo's key uses its level's index in that flat list, so saved state depends on the
 * packs' order and sizes. After any change to Completed, ComputeTotalCompletedTitles must run to
 * refresh the pack counts and TotalCompleted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace LogoQuiz3DAndroid
{
    public static class LevelHandler
    {
        private static List<List<Level>> _packs;
        private static int[] _completedByPack;

        public static List<Level> Levels { get; private set; }

        public static int SelectedPackage { get; set; }

        // Solved logos of all packs: the player's score.
        public static int TotalCompleted { get; private set; }

        /// <summary>
        /// Reads the packs in order, numbering the levels across them, and gives each logo its saved
        /// state back.
        /// </summary>
        public static void Initialize(List<Stream> packs)
        {
            // ReadPack disposes each stream, so the caller's streams are closed after this.
            _packs = packs.Select(ReadPack).ToList();
            Levels = _packs.SelectMany(p => p).ToList();

            // Level indexes run on across packs: with two levels in the first pack, the second
            // pack's first logo has key "logo2_0".
            for (int level = 0; level < Levels.Count; level++)
            {
                for (int i = 0; i < Levels[level].Logos.Count; i++)
                {
                    var state = Storage.LoadInfo(StateKey(level, i));
                    // A stored state is four '0'/'1' characters in Save's order; a logo with none
                    // keeps the defaults, all false.
                    if (state != null)
                    {
                        var logo = Levels[level].Logos[i];
                        logo.Completed = state[0] == '1';
                        logo.Hint1Open = state[1] == '1';
                        logo.Hint2Open = state[2] == '1';
                        logo.HintResolveOpen = state[3] == '1';
                    }
                }
            }

            ComputeTotalCompletedTitles();
        }

        public static int GetTotalTitlesCount()
        {
            return Levels.Sum(l => l.Total);
        }

        public static int GetTotalTitlesCount(int pack)
        {
            // pack is the position of its stream in the list given to Initialize.
            return _packs[pack].Sum(l => l.Total);
        }

        public static int GetTotalCompletedTitles(int pack)
        {
            // The count as of the last ComputeTotalCompletedTitles, not a fresh count.
            return _completedByPack[pack];
        }

        public static void ComputeTotalCompletedTitles()
        {
            _completedByPack = _packs.Select(p => p.Sum(l => l.NumCompleted)).ToArray();
            TotalCompleted = _completedByPack.Sum();
        }

        public static void MarkLogoResolved(int level, int logo)
        {
            // Save rewrites every logo's state, not just this one; it reaches the disk on
            // Storage.Flush.
            Levels[level].Logos[logo].Completed = true;
            Save();
            ComputeTotalCompletedTitles();
        }

        public static void Save()
        {
            for (int level = 0; level < Levels.Count; level++)
            {
                for (int i = 0; i < Levels[level].Logos.Count; i++)
                {
                    var logo = Levels[level].Logos[i];
                    var flags = new[] { logo.Completed, logo.Hint1Open, logo.Hint2Open, logo.HintResolveOpen };
                    // A solved logo with only the first hint opened is stored as "1100".
                    Storage.SaveInfo(StateKey(level, i), string.Concat(flags.Select(f => f ? '1' : '0')));
                }
            }
        }

        private static string StateKey(int level, int logo)
        {
            return "logo" + level + "_" + logo;
        }

        private static List<Level> ReadPack(Stream stream)
        {
            using (stream)
            {
                // Needed and Titles are required: casting a missing attribute to int throws, and a
                // missing Titles gives null, which Split cannot take.
                return XElement.Load(stream).Elements("Level").Select(level => new Level
                {
                    Needed = (int)level.Attribute("Needed"),
                    Logos = level.Elements("Logo").Select(logo => new Logo
                    {
                        Image = (string)logo.Attribute("Image"),
                        Titles = ((string)logo.Attribute("Titles")).Split('|'),
                        Hint1 = (string)logo.Attribute("Hint1"),
                        Hint2 = (string)logo.Attribute("Hint2")
                    }).ToList()
                }).ToList();
            }
        }
    }
}
