// Stand-in for SmartLocalization's LanguageManager: texts from the embedded `key=value` file Localization/Texts.<code>.txt
// (`\n` in a value is a line break; lines starting with # are comments).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager _instance;
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        static LanguageManager() => Engine.Resetting += () => _instance = null;

        private LanguageManager() => ChangeLanguage("en");

        public static LanguageManager Instance => _instance ??= new LanguageManager();

        public event Action<LanguageManager> OnChangeLanguage;

        public string LanguageCode { get; private set; }

        // Loads the language's file; an unknown language is logged and keeps the current one.
        public void ChangeLanguage(string languageCode)
        {
            var stream = typeof(LanguageManager).Assembly.GetManifestResourceStream("Localization/Texts." + languageCode + ".txt");
            if (stream == null)
            {
                Debug.LogWarning("LanguageManager: no texts for language " + languageCode);
                return;
            }
            _texts.Clear();
            using (var reader = new StreamReader(stream))
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    int i = line.IndexOf('=');
                    if (i > 0 && !line.StartsWith("#"))
                        _texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Replace("\\n", "\n");
                }
            LanguageCode = languageCode;
            OnChangeLanguage?.Invoke(this);
        }

        // A missing key is logged and gives null.
        public string GetTextValue(string key)
        {
            if (_texts.TryGetValue(key, out var text))
                return text;
            Debug.LogWarning("LanguageManager: no text for key " + key);
            return null;
        }
    }
}
