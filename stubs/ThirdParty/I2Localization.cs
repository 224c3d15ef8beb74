// Stand-in for I2 Localization (not the real library): only what the game calls.
// Languages and terms come from Assets/Data/I2Languages.json:
// {"Languages":[{"Name":"English","Code":"en"},...],"Terms":{"term":["English text",...]}}, one text per language in order.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    internal class LanguageData
    {
        public string Name;
        public string Code;
    }

    internal class TermData
    {
        public string Term;
        public List<string> Languages = new List<string>();
    }

    internal class LanguageSourceData
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();
        private readonly Dictionary<string, TermData> _dictionary = new Dictionary<string, TermData>();
        internal LanguageSource _owner;

        internal static LanguageSourceData Load()
        {
            var data = new LanguageSourceData();
            using (var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AssetPaths.Root, "Data", "I2Languages.json"))))
            {
                foreach (var language in doc.RootElement.GetProperty("Languages").EnumerateArray())
                    data.mLanguages.Add(new LanguageData { Name = language.GetProperty("Name").GetString(), Code = language.GetProperty("Code").GetString() });
                foreach (var term in doc.RootElement.GetProperty("Terms").EnumerateObject())
                {
                    var termData = new TermData { Term = term.Name };
                    foreach (var text in term.Value.EnumerateArray()) termData.Languages.Add(text.GetString());
                    data.mTerms.Add(termData);
                }
            }
            data.UpdateDictionary();
            return data;
        }

        public void UpdateDictionary()
        {
            _dictionary.Clear();
            foreach (var term in mTerms) _dictionary[term.Term] = term;
        }

        public void RemoveLanguage(string languageName)
        {
            int index = mLanguages.FindIndex(x => x.Name == languageName);
            if (index < 0) return;
            mLanguages.RemoveAt(index);
            foreach (var term in mTerms)
                if (index < term.Languages.Count) term.Languages.RemoveAt(index);
        }

        internal string GetTranslation(string term, string languageName)
        {
            int index = mLanguages.FindIndex(x => x.Name == languageName);
            TermData data;
            if (index < 0 || term == null || !_dictionary.TryGetValue(term, out data) || index >= data.Languages.Count) return null;
            return string.IsNullOrEmpty(data.Languages[index]) ? null : data.Languages[index];
        }
    }

    public class LanguageSource : MonoBehaviour
    {
        private LanguageSourceData _source;

        internal LanguageSourceData SourceData
        {
            get
            {
                if (_source == null) { _source = LanguageSourceData.Load(); _source._owner = this; }
                return _source;
            }
        }

        private void Awake() { LocalizationManager.AddSource(SourceData); }

        private void OnDestroy() { LocalizationManager.Sources.Remove(_source); }

        public void RemoveLanguage(string languageName) { SourceData.RemoveLanguage(languageName); }

        public void UpdateDictionary() { SourceData.UpdateDictionary(); }
    }

    public static class LocalizationManager
    {
        private const string KEY_LANGUAGE = "I2 Language";
        internal static readonly List<LanguageSourceData> Sources = new List<LanguageSourceData>();
        internal static readonly List<Localize> _localizers = new List<Localize>();
        private static string _currentLanguage;

        internal static void AddSource(LanguageSourceData pSource)
        {
            Sources.RemoveAll(x => ReferenceEquals(x._owner, null));
            if (!Sources.Contains(pSource)) Sources.Add(pSource);
        }

        // Registers the scene's sources and drops destroyed ones; without any scene source the global one from the data file is used.
        public static void UpdateSources()
        {
            Sources.RemoveAll(x => !ReferenceEquals(x._owner, null) && x._owner == null);
            foreach (var source in Object.FindObjectsOfType<LanguageSource>()) AddSource(source.SourceData);
            if (Sources.Count == 0) Sources.Add(LanguageSourceData.Load());
        }

        private static LanguageData FindLanguage(System.Predicate<LanguageData> pMatch)
        {
            if (Sources.Count == 0 || Sources.Exists(x => !ReferenceEquals(x._owner, null) && x._owner == null)) UpdateSources();
            foreach (var source in Sources)
            {
                var language = source.mLanguages.Find(pMatch);
                if (language != null) return language;
            }
            return null;
        }

        // The saved choice if it is still offered, otherwise the first language of the sources.
        public static string CurrentLanguage
        {
            get
            {
                if (_currentLanguage == null || FindLanguage(x => x.Name == _currentLanguage) == null)
                {
                    string saved = PlayerPrefs.GetString(KEY_LANGUAGE);
                    var language = FindLanguage(x => x.Name == saved) ?? FindLanguage(x => true);
                    _currentLanguage = language == null ? null : language.Name;
                }
                return _currentLanguage;
            }
            set
            {
                if (value == CurrentLanguage || FindLanguage(x => x.Name == value) == null) return;
                _currentLanguage = value;
                PlayerPrefs.SetString(KEY_LANGUAGE, value);
                foreach (var localize in _localizers.ToArray())
                    if (localize != null && localize.isActiveAndEnabled) localize.OnLocalize();
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                string current = CurrentLanguage;
                var language = FindLanguage(x => x.Name == current);
                return language == null ? null : language.Code;
            }
            set
            {
                string name = GetLanguageFromCode(value);
                if (name != null) CurrentLanguage = name;
            }
        }

        public static string GetLanguageFromCode(string code)
        {
            var language = FindLanguage(x => x.Code == code);
            return language == null ? null : language.Name;
        }

        // The term's text in the current language, or null when no source has it.
        public static string GetTranslation(string term)
        {
            string current = CurrentLanguage;
            foreach (var source in Sources)
            {
                string translation = source.GetTranslation(term, current);
                if (translation != null) return translation;
            }
            return null;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term) { return LocalizationManager.GetTranslation(term); }
    }

    // Writes its term's text in the current language into the Text beside it, on enable, on SetTerm and on each language change.
    public class Localize : MonoBehaviour
    {
        public string mTerm;

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        private void OnEnable()
        {
            if (!LocalizationManager._localizers.Contains(this)) LocalizationManager._localizers.Add(this);
            OnLocalize();
        }

        private void OnDisable() { LocalizationManager._localizers.Remove(this); }

        /// <summary>
        /// Only a UI Text on the same object is written here, unlike I2 Localization, whose
        /// Localize also drives other targets such as TextMeshPro.
        /// </summary>
        internal void OnLocalize()
        {
            string translation = string.IsNullOrEmpty(mTerm) ? null : LocalizationManager.GetTranslation(mTerm);
            Text text = GetComponent<Text>();
            if (translation != null && text != null) text.text = translation;
        }
    }
}
