using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace priveTia.Localizer
{
    /// <summary>
    /// Interface texts of the current language, read from Assets/Languages/&lt;code&gt;.json. The
    /// indexer gives the key itself when the language has no text for it; LocalizeExtension binds
    /// to the indexer, so every bound text changes when LoadLanguage switches languages.
    /// </summary>
    public class Localizer : INotifyPropertyChanged
    {
        public static Localizer Instance { get; } = new();

        private Dictionary<string, string> strings = new();

        public string Language { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public string this[string key] => strings.TryGetValue(key, out var text) ? text : key;

        /// <summary>
        /// Returns false, keeping the current texts, when there is no file for the language.
        /// </summary>
        public bool LoadLanguage(string language)
        {
            using var stream = typeof(Localizer).Assembly.GetManifestResourceStream($"Languages.{language}.json");
            if (stream == null)
                return false;
            using var reader = new System.IO.StreamReader(stream);
            strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
            Language = language;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            return true;
        }
    }
}
