using System.Collections.Generic;
using System.Linq;

namespace LogoQuiz3DAndroid
{
    public class Level
    {
        public List<Logo> Logos { get; set; }

        // Solved logos of the same pack that open this level.
        public int Needed { get; set; }

        public int NumCompleted
        {
            get { return Logos.Count(l => l.Completed); }
        }

        public int Total
        {
            get { return Logos.Count; }
        }
    }
}
