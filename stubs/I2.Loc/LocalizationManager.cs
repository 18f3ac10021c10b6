// Stand-in for I2 Localization's LocalizationManager: terms are looked up in the sources loaded from Resources/I2Languages; a term with no table entry translates to itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();
        public static event Action OnLocalizeEvent;
        static string mCurrentLanguage;
        const string PrefKey = "I2 Language";
        const string DefaultLanguage = "English";

        static void InitializeIfNeeded()
        {
            if (Sources.Count > 0) return;
            LanguageSourceAsset asset = Resources.Load<LanguageSourceAsset>("I2Languages");
            Sources.Add(asset != null && asset.mSource != null ? asset.mSource : new LanguageSourceData());
        }

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                if (mCurrentLanguage == null)
                {
                    string saved = PlayerPrefs.GetString(PrefKey, "");
                    List<string> all = GetAllLanguages(true);
                    mCurrentLanguage = all.Contains(saved) ? saved : all[0];
                }
                return mCurrentLanguage;
            }
            set
            {
                // As I2 does, a language that no source supports is ignored.
                if (!GetAllLanguages(true).Contains(value) || value == CurrentLanguage) return;
                mCurrentLanguage = value;
                PlayerPrefs.SetString(PrefKey, value);
                OnLocalizeEvent?.Invoke();
            }
        }

        /// <summary>Languages of all sources in order; English alone when no table ships.</summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            InitializeIfNeeded();
            var result = new List<string>();
            foreach (LanguageSourceData source in Sources)
            {
                foreach (LanguageData lang in source.mLanguages)
                {
                    if ((!SkipDisabled || lang.IsEnabled()) && !result.Contains(lang.Name)) result.Add(lang.Name);
                }
            }
            if (result.Count == 0) result.Add(DefaultLanguage);
            return result;
        }

        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            return TryGetTranslation(Term, out string translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage, allowLocalizedParameters) ? translation : Term;
        }

        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            InitializeIfNeeded();
            if (!string.IsNullOrEmpty(Term))
            {
                // Only Term and overrideLanguage are used. The RTL and parameter arguments are
                // ignored, so right-to-left text is never fixed and no parameters are filled in,
                // which the real manager does when they are asked for.
                string language = overrideLanguage ?? CurrentLanguage;
                foreach (LanguageSourceData source in Sources)
                {
                    if (source.TryGetTranslation(Term, language, out Translation)) return true;
                }
            }
            Translation = null;
            return false;
        }
    }
}
