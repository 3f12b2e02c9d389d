// Stand-in for Smart Localization (SmartLocalization.LanguageManager): reads Resources/Localization/Language.<code>.resx.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }

    public class LanguageManager
    {
        private const string DefaultLanguage = "en";
        private static LanguageManager instance;
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>The culture of the last loaded file (null if none could be loaded).</summary>
        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        /// <summary>Created on first use, with the default language ("en") loaded.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.Load(DefaultLanguage);
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        private static string FilePath(string code)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Language." + code + ".resx");
        }

        /// <summary>The device UI language, if a file exists for it; else null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return File.Exists(FilePath(code)) ? new SmartCultureInfo(code) : null;
        }

        /// <summary>Loads the language's file and raises OnChangeLanguage; a missing file changes nothing.</summary>
        public void ChangeLanguage(string code)
        {
            if (!Load(code))
            {
                return;
            }
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        /// <summary>The loaded text for the key, or null when missing.</summary>
        public string GetTextValue(string key)
        {
            string value;
            return key != null && texts.TryGetValue(key, out value) ? value : null;
        }

        private bool Load(string code)
        {
            string path = FilePath(code);
            if (!File.Exists(path))
            {
                Engine.Print("SmartLocalization: no language file " + path);
                return false;
            }
            XDocument document = XDocument.Load(path);
            texts.Clear();
            foreach (XElement data in document.Root.Elements("data"))
            {
                XAttribute name = data.Attribute("name");
                XElement value = data.Element("value");
                if (name != null && value != null)
                {
                    texts[name.Value] = value.Value;
                }
            }
            CurrentlyLoadedCulture = new SmartCultureInfo(code);
            return true;
        }
    }
}
