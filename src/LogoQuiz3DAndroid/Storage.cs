/*
 * Keeps string values in memory, loading the file once on first access. SaveInfo changes only
 * memory, so a value set after the last Flush is lost if the process ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.App;

namespace LogoQuiz3DAndroid
{
    /// <summary>
    /// The saved values, kept in one file in the app's files folder: read at first use, written by
    /// Flush.
    /// </summary>
    public static class Storage
    {
        private static Dictionary<string, string> _values;

        private static string FilePath
        {
            get { return Path.Combine(Application.Context.FilesDir.AbsolutePath, "storage.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }

                return _values;
            }
        }

        public static string LoadInfo(string key)
        {
            // A missing key gives null, which callers take as never set.
            return Values.TryGetValue(key, out var value) ? value : null;
        }

        public static void SaveInfo(string key, string value)
        {
            // A null value is stored as a JSON null and reads back as null.
            Values[key] = value;
        }

        public static void Flush()
        {
            // Rewrites the whole file from the dictionary each time.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
