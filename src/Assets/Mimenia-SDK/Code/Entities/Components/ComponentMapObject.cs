/*
 * Gives an entity a presence on the map. The component makes per-entity data that holds its
 * settings. When the entity's view is enabled, that data attaches itself to the view's MapObject,
 * adding one if there is none. OnObjectSelect first lets the OnSelectFirst handlers decide whether
 * opening goes ahead. If it does, it either claims pending job drops or opens the window named in
 * the settings, and it then tells the OnSelectSecond handlers which way the decision went.
 */
using System;
using System.Linq;
using System.Reflection;
using Mimenia.SDK.GUI;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class ComponentMapObject : ComponentBase
    {
        public ComponentMapObjectSettings Settings = new ComponentMapObjectSettings();

        public override iComponentData MakeData(EntityBase _entity) { return new ComponentMapObjectData(_entity, Settings); }
        public override iComponentSettings GetSettings { get { return Settings; } }
    }

    [Serializable]
    public class ComponentMapObjectSettings : iComponentSettings
    {
        public Vector3 MapSize = Vector3.one;
        /// <summary>
        /// A type name that is resolved with Type.GetType when the object is selected; an empty or
        /// null value means no window opens.
        /// </summary>
        public string Window;
        public bool ClaimOnTap;
    }

    public class ComponentMapObjectData : ComponentData
    {
        /// <summary>
        /// Handlers run as a chain: each receives the verdict of the one before and returns a new
        /// one, so any handler can turn opening off, or back on.
        /// </summary>
        public event Func<bool, bool> OnSelectFirst;
        public event Action<bool> OnSelectSecond;

        public ComponentMapObjectSettings Settings { get; private set; }
        public bool IsDynamic { get; set; }
        public MapObject mapObject { get; private set; }
        public Vector3 MapSize { get { return Settings.MapSize; } }

        public ComponentMapObjectData(EntityBase _entity, ComponentMapObjectSettings _settings) : base(_entity, _settings)
        {
            Settings = _settings;
        }

        public override int GetPriority() { return 10; }

        public override void OnViewEnable(EntityView _view)
        {
            mapObject = _view.GetComponent<MapObject>();
            if (mapObject == null) mapObject = _view.gameObject.AddComponent<MapObject>();
            mapObject.data = this;
        }

        public override void OnViewDisable() { mapObject = null; }

        public override string NameShort() { return "mo"; }

        public void OnObjectSelect()
        {
            bool open = true;
            if (OnSelectFirst != null)
            {
                // The chain starts at true; with handlers A and B the result is B(A(true)). A
                // single multicast call would return only the last handler's result, which is why
                // each handler is called through GetInvocationList.
                foreach (Func<bool, bool> handler in OnSelectFirst.GetInvocationList())
                {
                    open = handler(open);
                }
            }
            if (open)
            {
                var jobs = Entity.GetData<ComponentJobQueueData>();
                // Claiming drops comes first: with ClaimOnTap set and a drop waiting, no window
                // opens on that tap.
                if (Settings.ClaimOnTap && jobs != null && jobs.GotDrop())
                    jobs.ClaimDropAll(true);
                else if (!string.IsNullOrEmpty(Settings.Window))
                    OpenWindow(Type.GetType(Settings.Window));
            }
            if (OnSelectSecond != null) OnSelectSecond(open);
        }

        void OpenWindow(Type _window)
        {
            // Three ways are tried in order: a Show(EntityBase) that is called with the entity,
            // then a public static Show whose parameters are all optional, then the window
            // instance from GUIManager, opened directly.
            var show = _window.GetMethod("Show", new[] { typeof(EntityBase) });
            if (show != null)
            {
                show.Invoke(null, new object[] { Entity });
                return;
            }
            show = _window.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(_m => _m.Name == "Show" && _m.GetParameters().All(_p => _p.IsOptional));
            if (show != null)
            {
                // Reflection's Invoke needs every argument supplied, so each parameter's
                // DefaultValue is passed in its place.
                show.Invoke(null, show.GetParameters().Select(_p => _p.DefaultValue).ToArray());
                return;
            }
            var window = GUIManager.Instanse.GetWindow(_window);
            window.Open();
            // A drag menu without a Show of its own (the showcase's) is filled for the tapped entity.
            if (window is UIFeedBase)
                ((UIFeedBase)window).Init(Entity);
        }
    }
}
