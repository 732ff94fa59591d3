/*
 * FileLoader keeps a list of named settings and picture files, each with a URL, download state and
 * a small parameter map. It downloads them one after another in a coroutine run on the owner
 * MonoBehaviour, and it can save and restore the list as JSON. getFile creates entries on demand,
 * while Actualize and DelNonActual let a caller flag entries and then drop pictures left
 * unflagged. BannerButton shows a loaded picture as a sprite and passes clicks to BannerRouter
 * with its file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Networking
{
    public enum FileType
    {
        SETTINGS,
        PICTURE,
    }

    public enum FileParam
    {
        TEXT,
        PERCENT,
        TIME,
    }

    public class LoadedFile
    {
        public string name, check, link, url;
        public string asString;
        public FileType type;
        public bool fileActual;
        public bool loaded;
        public Texture2D texture;

        /// <summary>
        /// Parameters are saved as top-level keys named after the FileParam members, next to the
        /// fixed fields.
        /// </summary>
        readonly Dictionary<FileParam, string> values = new Dictionary<FileParam, string>();

        public void Clear()
        {
            // Name, URL and type are kept, so a cleared entry is fetched again by the next
            // UpdateFiles.
            loaded = false;
            asString = null;
            texture = null;
            values.Clear();
        }

        public void SetValue(FileParam key, string value)
        {
            values[key] = value;
        }

        public int GetIntValue(FileParam key)
        {
            int result;
            // A value that doesn't parse as an int gives 0, e.g. "75" gives 75 and "abc" gives 0.
            return int.TryParse(values.Request(key, null), out result) ? result : 0;
        }

        internal JsonObject Serialize()
        {
            // Downloaded text, texture and the loaded and fileActual flags are not written, so
            // restored entries start unloaded and are downloaded again.
            JsonObject data = new JsonObject { { "name", name }, { "check", check }, { "link", link }, { "url", url }, { "type", (int)type } };
            foreach (var p in values)
                data[p.Key.ToString()] = p.Value;
            return data;
        }

        internal static LoadedFile Deserialize(JsonObject data)
        {
            LoadedFile file = new LoadedFile
            {
                name = data.Get("name", ""),
                check = data.Get("check", ""),
                link = data.Get("link", ""),
                url = data.Get("url", ""),
                type = (FileType)data.Get("type", 0),
            };
            // Only keys that match a FileParam name are read back; other keys are ignored.
            foreach (FileParam key in Enum.GetValues(typeof(FileParam)))
                if (data.ContainsKey(key.ToString()))
                    file.values[key] = data.Get(key.ToString(), "");
            return file;
        }
    }

    public class FileLoader
    {
        readonly MonoBehaviour owner;

        public readonly List<LoadedFile> files = new List<LoadedFile>();

        public FileLoader(string key, MonoBehaviour owner, string serverAddress)
        {
            this.owner = owner;
        }

        public LoadedFile getFile(string name, FileType type)
        {
            // Name and type together identify an entry, and a missing one is created empty, so the
            // result is never null.
            LoadedFile file = files.Find(f => f.name == name && f.type == type);
            if (file == null)
            {
                file = new LoadedFile { name = name, type = type };
                files.Add(file);
            }
            return file;
        }

        public void Actualize(bool value)
        {
            foreach (LoadedFile file in files)
                file.fileActual = value;
        }

        public void DelNonActual()
        {
            // Only pictures are dropped; settings stay even when their fileActual flag is false.
            files.RemoveAll(f => f.type == FileType.PICTURE && !f.fileActual);
        }

        public void UpdateFiles(Action<bool> onUpdate)
        {
            // This returns at once; progress and the end are reported through onUpdate from the
            // coroutine.
            owner.StartCoroutine(Download(onUpdate));
        }

        IEnumerator Download(Action<bool> onUpdate)
        {
            // The loop runs over a copy, so getFile or DelNonActual may change the list while the
            // coroutine waits on a download.
            foreach (LoadedFile file in files.ToArray())
            {
                if (file.loaded || string.IsNullOrEmpty(file.url)) continue;
                WWW www = new WWW(file.url);
                yield return www;
                // A failed download is skipped without a callback and stays unloaded, so a later
                // UpdateFiles retries it.
                if (!string.IsNullOrEmpty(www.error)) continue;
                file.asString = www.text;
                if (file.type == FileType.PICTURE) file.texture = www.texture;
                file.loaded = true;
                // onUpdate gets false after each successful file and true once at the end, e.g.
                // three files with one failure give false, false, true.
                onUpdate.Execute(false);
            }
            onUpdate.Execute(true);
        }

        public string Serialize()
        {
            JsonArray list = new JsonArray(files.Count);
            foreach (LoadedFile file in files)
                list.Add(file.Serialize());
            return Json.encode(list);
        }

        public void Deserialize(string data)
        {
            JsonArray list = Json.decode(data) as JsonArray;
            // Text that doesn't decode to an array leaves the current list untouched; otherwise
            // every entry is replaced.
            if (list == null) return;
            files.Clear();
            foreach (JsonObject o in list)
                files.Add(LoadedFile.Deserialize(o));
        }
    }
}

namespace Mimenia.SDK.BannerRouter
{
    public enum RouterEvent : byte
    {
        NONE,
        FIRST,
        LOGIN,
        CLICK,
        SHOWB,
        REMOTE_CONFIG,
    }

    public static class BannerRouterConfig
    {
        public static string serverURL = "http://127.0.0.1:8080/";
    }

    public class BannerButton : MonoBehaviour
    {
        public UnityEngine.UI.Image image;
        public UnityEngine.UI.Button button;

        Networking.LoadedFile file;

        void Awake()
        {
            // The lambda reads the file field when clicked, so it reports whatever the latest init
            // set.
            button.onClick.AddListener(() => BannerRouter.click(file));
        }

        public void init(Networking.LoadedFile _file)
        {
            file = _file;
            Texture2D texture = file.texture;
            // The sprite covers the whole texture with a centred pivot; a file without a texture
            // clears the image.
            image.sprite = texture != null ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null;
        }
    }
}
