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
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        // The type is looked up by full name, then by short name, across the loaded assemblies.
        public static ScriptableObject CreateInstance(string className)
        {
            Type type = TypeNames.Find(className);
            if (type == null)
            {
                Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
                return null;
            }
            return CreateInstance(type);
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
