using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;

namespace LogoQuiz3DAndroid
{
    /// <summary>
    /// Talks to the score server whose address is the scoreServer setting.
    /// </summary>
    public static class OnlineStats
    {
        private static HttpClient _client;

        private static HttpClient Client
        {
            get
            {
                if (_client == null)
                {
                    _client = new HttpClient
                    {
                        BaseAddress = new System.Uri(Application.Context.GetString(Resource.String.scoreServer)),
                        Timeout = System.TimeSpan.FromSeconds(10)
                    };
                }

                return _client;
            }
        }

        // Made once and kept, so that a new name replaces the player's old one on the server.
        private static string PlayerId
        {
            get
            {
                if (Storage.LoadInfo("playerId") == null)
                {
                    Storage.SaveInfo("playerId", System.Guid.NewGuid().ToString("N"));
                }

                return Storage.LoadInfo("playerId");
            }
        }

        /// <summary>
        /// Reports the app's start (1) or stop (0) without holding up the screen; the game goes on
        /// when the server can't be reached.
        /// </summary>
        public static async void InsertWebService(int started)
        {
            try
            {
                await Client.PostAsync("stats", new FormUrlEncodedContent(new Dictionary<string, string> { { "started", started.ToString() } }));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Sends the player's score and shows the top ten and the player's position; a failed
        /// request throws to the caller.
        /// </summary>
        public static async Task SubmitHighscore(string name, int score, Leaderboards activity)
        {
            var form = new Dictionary<string, string> { { "id", PlayerId }, { "name", name }, { "score", score.ToString() } };
            var response = await Client.PostAsync("highscore", new FormUrlEncodedContent(form));
            response.EnsureSuccessStatusCode();

            using (var result = JsonDocument.Parse(await response.Content.ReadAsStringAsync()))
            {
                var top = result.RootElement.GetProperty("top").EnumerateArray().ToList();
                activity.UpdateUI(
                    string.Join("\n", top.Select((entry, i) => (i + 1).ToString())),
                    string.Join("\n", top.Select(entry => entry.GetProperty("name").GetString())),
                    string.Join("\n", top.Select(entry => entry.GetProperty("score").GetInt32().ToString())),
                    result.RootElement.GetProperty("position").GetInt32());
            }
        }
    }
}
