// Stand-in for I2 Localization's LanguageSourceAsset / LanguageSourceData / TermData / LanguageData: the translation table (Resources/I2Languages.json).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LanguageSourceAsset : ScriptableObject
    {
        public LanguageSourceData mSource = new LanguageSourceData();
    }

    [Serializable]
    public class LanguageSourceData
    {
        public enum MissingTranslationAction { Empty, Fallback, ShowWarning, ShowTerm }

        public List<TermData> mTerms = new List<TermData>();
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public MissingTranslationAction OnMissingTranslation = MissingTranslationAction.Fallback;
        [NonSerialized] Dictionary<string, TermData> mDictionary;

        public int GetLanguageIndex(string language)
        {
            return mLanguages.FindIndex(l => l.Name == language);
        }

        public TermData GetTermData(string term)
        {
            if (mDictionary == null)
            {
                mDictionary = new Dictionary<string, TermData>();
                foreach (TermData data in mTerms) mDictionary[data.Term] = data;
            }
            mDictionary.TryGetValue(term, out TermData result);
            return result;
        }

        /// <summary>I2's rules: a language this source lacks fails; a term without text in the
        /// language follows OnMissingTranslation (Fallback tries the other languages in order).</summary>
        public bool TryGetTranslation(string term, string language, out string translation)
        {
            translation = null;
            int index = GetLanguageIndex(language);
            if (index < 0) return false;
            TermData data = GetTermData(term);
            if (data != null)
            {
                translation = data.GetTranslation(index);
                if (translation == "---") { translation = string.Empty; return true; }
                if (!string.IsNullOrEmpty(translation)) return true;
                translation = null;
            }
            switch (OnMissingTranslation)
            {
                case MissingTranslationAction.ShowWarning: translation = "<!-Missing Translation [" + term + "]-!>"; return true;
                case MissingTranslationAction.Empty: translation = string.Empty; return true;
                case MissingTranslationAction.ShowTerm: translation = term; return true;
            }
            if (data == null) return false;
            for (int i = 0; i < mLanguages.Count; i++)
            {
                if (i == index || !mLanguages[i].IsEnabled()) continue;
                translation = data.GetTranslation(i);
                if (!string.IsNullOrEmpty(translation)) return true;
            }
            translation = null;
            return false;
        }
    }

    [Serializable]
    public class TermData
    {
        public string Term = string.Empty;
        public string[] Languages = new string[0];

        public string GetTranslation(int idx)
        {
            return Languages != null && idx < Languages.Length ? Languages[idx] : null;
        }
    }

    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;
        public byte Flags;

        public bool IsEnabled() { return (Flags & 1) == 0; }
    }
}
