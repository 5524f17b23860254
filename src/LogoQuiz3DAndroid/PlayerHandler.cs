/*
 * Holds the player's coin balance and a sound label in one lazily created shared instance whose
 * setters raise change notifications for bound views. On first use it reads the stored
 * "totalCoins" value, seeding it with the starting amount when none exists. Correct answers add
 * coins, and GetHint spends coins to unlock a logo's hints. Save persists the balance and level
 * state after each such change.
 */
namespace LogoQuiz3DAndroid
{
    public class PlayerHandler : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// InsertCorrectAnswer doubles this to 10 coins in the full version.
        /// </summary>
        public const int CoinsReceivedForCorrectAnswer = 5;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public int Coins
        {
            get
            {
                return coins;
            }
            set
            {
                // Every assignment, including the += and -= used elsewhere, notifies listeners,
                // but nothing is stored until Save is called.
                coins = value;
                OnPropertyChanged("Coins");
            }
        }
        public string SoundText
        {
            get
            {
                return soundText;
            }
            set
            {
                soundText = value;
                OnPropertyChanged("SoundText");
            }
        }


        // private fields
        private int coins;
        /// <summary>
        /// Only the constructor can change this; the dev override there also changes what Reset
        /// restores.
        /// </summary>
        private readonly int initialCoins = 50;

        // singleton
        private static PlayerHandler instance;
        
        private string soundText = string.Empty;
        public static PlayerHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayerHandler();
                }
                return instance;
            }
        }
        private PlayerHandler()
        {
           
            if (Config.IsDev)
            {
                initialCoins = 10000; 
            }
           
            // A saved total wins over initialCoins, so the dev amount only applies when no total
            // has been stored yet.
            if (Storage.LoadInfo("totalCoins") == null)
            {
                Coins = initialCoins;
                Storage.SaveInfo("totalCoins", Coins.ToString());
            }
            else
            {
                // Convert.ToInt32 throws if the stored text is not a valid integer.
                Coins = Convert.ToInt32(Storage.LoadInfo("totalCoins"));
            }
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public void InsertCorrectAnswer()
        {
            if (Config.IsFullVersion)
            {
                Coins += CoinsReceivedForCorrectAnswer * 2;
            }
            else
            {
                Coins += CoinsReceivedForCorrectAnswer;
            }
            Save();
        }
        /// <summary>
        /// Returns the hint text, or the marker "noCoins" when the balance is too low. Hints cost
        /// 10, 20 and 50 coins, and an opened hint is returned again at no cost. For example,
        /// starting with 25 coins, hint 1 leaves 15, and hint 2 then returns "noCoins".
        /// </summary>
        public string GetHint(int levelID, int logoID, int hintID, Android.App.Activity activity)
        {
            var logo = LevelHandler.Levels[levelID].Logos[logoID];

            switch (hintID)
            {
                case 1:
                    if (logo.Hint1Open)
                    {
                        return logo.Hint1;
                    }
                    if (Coins >= 10)
                    {
                        Coins -= 10;
                        Config.TotalCoinsSpent += 10;
                        Config.TotalHintsUsed++;
                        logo.Hint1Open = true;
                        // Saving here stores both the new balance and the opened hint flag through
                        // LevelHandler.Save before storage is flushed.
                        Save();
                        Storage.Flush();
                        return logo.Hint1;
                    }
                    return "noCoins";

                case 2:
                    if (logo.Hint2Open)
                    {
                        return logo.Hint2;
                    }

                    // Hint 2 is only sold after hint 1 is open; otherwise a localized message is
                    // returned and no coins are charged.
                    if(!logo.Hint1Open)
                    {
                        return activity.GetString(Resource.String.HelpFirst);
                    }

                    if (Coins >= 20)
                    {
                        Coins -= 20;
                        Config.TotalCoinsSpent += 20;
                        Config.TotalHintsUsed++;
                        logo.Hint2Open = true;
                        Save();
                        Storage.Flush();
                        return logo.Hint2;
                    }
                    return "noCoins";

                case 3:
                    // The third hint reveals the answer itself, the logo's first title.
                    if (logo.HintResolveOpen)
                    {
                        return logo.Titles[0];
                    }
                    if (Coins >= 50)
                    {
                        Coins -= 50;
                        Config.TotalCoinsSpent += 50;
                        Config.TotalHintsUsed++;
                        logo.HintResolveOpen = true;
                        Save();
                        Storage.Flush();
                        return logo.Titles[0];
                    }
                    return "noCoins";
                
                // An unknown hintID returns an error string instead of throwing.
                default:
                    return "Unexpected error";

            }
        }
        public void Save()
        {
            Storage.SaveInfo("totalCoins", Coins.ToString());
            LevelHandler.Save();
        }

        

        public void Reset()
        {
            // Restores the starting balance only; hint flags and Config counters keep their
            // values.
            Coins = initialCoins;
            Save();
        }
    }
}
