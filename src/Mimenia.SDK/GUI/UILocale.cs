using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    /// <summary>
    /// Shows a localized string on its Text.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class UILocale : MonoBehaviour
    {
        public void Localize(string key)
        {
            GetComponent<Text>().text = Language.Get(key);
        }
    }
}
