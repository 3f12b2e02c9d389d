/*
 * Keeps a UI Text in step with the current language. Start caches the Text, subscribes to the
 * language-change event and fills the text at once. OnDestroy unsubscribes, and each change
 * reloads the value for localizedKey.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    /// <summary>
    /// Localized text.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        // Private variables
        private Text textObject;
        
        /// <summary>
        /// The localized key.
        /// </summary>
        public string localizedKey = "INSERT_KEY_HERE";
        // Unity automatic methods

        void Start()
        {
            textObject = GetComponent<Text>();

            LanguageManager languageManager = LanguageManager.Instance;
			
            // Must run after textObject is assigned, since the handler writes to it.
            languageManager.OnChangeLanguage += OnChangeLanguage;
            
            // The event fires only on later changes, so this call shows the current language's
            // text straight away.
            OnChangeLanguage(languageManager);
        }
        
        void OnDestroy()
        {
            // The handler is detached only when a manager exists, so Instance is not touched when
            // there is none.
            if(LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }
        
        // Private methods
        
        void OnChangeLanguage(LanguageManager languageManager)
        {
            // Reads from the singleton rather than the passed manager; in Start these are the same
            // object.
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }
}
