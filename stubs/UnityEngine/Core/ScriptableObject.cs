// Stand-in for Unity's engine (UnityEngine.ScriptableObject, UnityEngine.TextAsset): data objects outside the scene.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Unity also calls Awake and OnEnable on the new instance; this stub only constructs
            // it.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }
    }
}
