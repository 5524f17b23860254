using System.Linq;

namespace LogoQuiz3DAndroid
{
    public class Logo
    {
        public enum CorrectEntered
        {
            False,
            Correct,
            Almost
        }

        public string Image { get; set; }

        // The answer first, then the other accepted spellings.
        public string[] Titles { get; set; }

        public string Hint1 { get; set; }

        public string Hint2 { get; set; }

        public bool Hint1Open { get; set; }

        public bool Hint2Open { get; set; }

        public bool HintResolveOpen { get; set; }

        public bool Completed { get; set; }

        /// <summary>
        /// Correct when the entry, trimmed and ignoring case, is one of the titles; almost when it is
        /// one character added, removed or changed away from one.
        /// </summary>
        public CorrectEntered IsTitleCorrect(string text)
        {
            var entered = text.Trim().ToLowerInvariant();
            var titles = Titles.Select(t => t.ToLowerInvariant()).ToList();

            if (entered.Length == 0)
            {
                return CorrectEntered.False;
            }

            if (titles.Contains(entered))
            {
                return CorrectEntered.Correct;
            }

            return titles.Any(t => IsOneEditAway(entered, t)) ? CorrectEntered.Almost : CorrectEntered.False;
        }

        private static bool IsOneEditAway(string a, string b)
        {
            if (a.Length > b.Length)
            {
                (a, b) = (b, a);
            }

            int i = 0;
            while (i < a.Length && a[i] == b[i])
            {
                i++;
            }

            // Past the first difference the rest must match, skipping the one character that differs.
            return b.Length - a.Length <= 1 && i < b.Length && a.Substring(a.Length == b.Length ? i + 1 : i) == b.Substring(i + 1);
        }
    }
}
