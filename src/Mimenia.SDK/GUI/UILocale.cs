/*
 * Sets the attached Text to the localized string for a key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    [RequireComponent(typeof(Text))]
    public class UILocale : MonoBehaviour
    {
        public void Localize(string key)
        {
            GetComponent<Text>().text = Language.Get(key);
        }
    }
}
