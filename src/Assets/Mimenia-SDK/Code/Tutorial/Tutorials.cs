/*
 * Per-player store of how often each tutorial has run, keyed by SavegameKey, plus a static list of
 * running Tutorials shared by all instances. Tutorial instances call Begin and Stop to enter and
 * leave that list and update counts. The static constructor vetoes saving while any running
 * tutorial is not weak, and a player load stops every running tutorial first. Counts persist
 * through Serialize and Deserialize as a JSON object.
 */
using Mimenia.SDK.Tutorial;
using JetBrains.Annotations;
using Prime31;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mimenia.SDK.Entities;
// ReSharper disable ConvertClosureToMethodGroup

public class Tutorials : Mimenia.SDK.PlayerStored
{
  public const string NameShort = "tut", NameFull = "Tutorials";
  public static event Action<Mimenia.SDK.Tutorial.Tutorial, int> OnBegin, OnEnd;
  public static event Action OnUpdate;

  private static readonly List<Mimenia.SDK.Tutorial.Tutorial> Active = new List<Mimenia.SDK.Tutorial.Tutorial>();
  private static Mimenia.SDK.WeakReference<Tutorials> current;
  public static Tutorials Current { get { return (Tutorials)current ?? (current = Mimenia.SDK.Player.Current.GetComponent<Tutorials>()); } }

  static Tutorials() { Mimenia.SDK.Player.CanSave += PlayerOnCanSave; }

  static void PlayerOnCanSave(ref bool _canSave)
  {
    // Starts true so an empty list allows saving, and the result is ANDed in, so this can only
    // veto. For example, one weak and one non-weak running tutorial give false.
    bool isWeakAll = true;
    for (int i = Active.Count - 1; i >= 0; i--)
    {
      if (Active[i].IsWeak) continue;
      isWeakAll = false;
      break;
    }
    _canSave = _canSave && isWeakAll;
  }

  void Awake()
  {
    Mimenia.SDK.Player.OnBeforeLoad += CancelingPlaying;
  }

  void OnDestroy()
  {
    Mimenia.SDK.Player.OnBeforeLoad -= CancelingPlaying;
  }

  static bool executeEvents = true;

  void CancelingPlaying(Mimenia.SDK.Player _player, bool _isFirstLoad)
  {
    // The current player's first load is skipped. Stops run with executeEvents off so Stop raises
    // no OnEnd. The loop runs backwards because each Stop removes its entry from Active.
    if (_isFirstLoad && _player.IsCurrent()) return;

    executeEvents = false;
    for (int i = Active.Count - 1; i >= 0; i--)
    {
      Active[i].Stop();
    }
    executeEvents = true;
  }

  public static void Begin(Mimenia.SDK.Tutorial.Tutorial _tutorial)
  {
    Active.Add(_tutorial);
    // Passes 0 as the default, so a key's first run records 1.
    int count = Current.playCount.Request(_tutorial.SavegameKey, 0) + 1;
    Current.playCount[_tutorial.SavegameKey] = count;
    if (OnBegin != null) OnBegin(_tutorial, count);
  }

  public static void Stop(Mimenia.SDK.Tutorial.Tutorial _tutorial, bool _callEvent = true)
  {
    Active.Remove(_tutorial);
    if (executeEvents && _callEvent)
      if (OnEnd != null) OnEnd(_tutorial, Current.playCount.Request(_tutorial.SavegameKey, 0));
  }

  public static bool IsPlaying(Mimenia.SDK.Tutorial.Tutorial _tutorial)
  {
    return Active.Contains(_tutorial);
  }

  public static int PlayCount(Mimenia.SDK.Tutorial.Tutorial _tutorial)
  {
    if (_tutorial == null) return 0;
    return Current.playCount.Request(_tutorial.SavegameKey, 0);
  }

  public static void PlayeCountSet(Mimenia.SDK.Tutorial.Tutorial _tutorial, int _count)
  {
    Current.playCount.Replace(_tutorial.SavegameKey, _count);
  }

  void Update() { if (OnUpdate != null) OnUpdate(); }

  readonly Dictionary<string, int> playCount = new Dictionary<string, int>();

  public override JsonObject Serialize()
  {
    JsonObject json = new JsonObject();
    foreach (var p in playCount)
    {
      // Empty keys and counts of 0 or less are not written.
      if (string.IsNullOrEmpty(p.Key) || p.Value <= 0) continue;
      json.Add(p.Key, p.Value);
    }
    return json;
  }

  public override void Deserialize(JsonObject _data)
  {
    playCount.Clear();

    if (_data == null || _data.Count == 0)
    {
      // With no saved data and a player level of 3 or more, each Tutorial found in the scene gets
      // a count of 1 under its key, so Once tutorials do not auto-start.
      if (Player.level >= 3)
      {
        Mimenia.SDK.Tutorial.Tutorial[] tutorials = FindObjectsOfType<Mimenia.SDK.Tutorial.Tutorial>();
        int count = tutorials.Length;
        for (int i = 0; i < count; i++)
        {
          playCount.AddOnce(tutorials[i].SavegameKey, 1);
        }
        return;
      }
    }
    if (_data != null)
      foreach (var v in _data)
        playCount.Add(v.Key, v.Value.Cast(0));
  }
}
