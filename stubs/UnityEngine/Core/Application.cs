// Stand-in for Unity's engine (UnityEngine.Application): the data folder, the device language (English), and URLs that are only logged.
// The data folder is the environment variable UNITY_DATA_PATH, or "UnityData" under the current directory.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static string persistentDataPath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Directory.GetCurrentDirectory(), "UnityData") : folder;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}
