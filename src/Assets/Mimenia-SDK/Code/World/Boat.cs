/*
 * Boat checks the player's boat quest return time every frame and raises onReturn when it turns
 * from away to available. Airplane runs a timed flight out and back. DeskShipController fills its
 * child boxes from the active boat quests by position and loads those boxes when the boat is
 * available.
 */
using System;
using System.Collections;
using Mimenia.SDK;
using Mimenia.SDK.Tools;
using UnityEngine;

public class Boat : MonoBehaviour
{
    public static Boat instance;

    public event Action onReturn;

    public long TrainingTripTime = 10;

    bool wasAvailable = true;

    public bool available
    {
        get
        {
            var quests = Player.Current.BoatQuests;
            // A negative return time means no trip is running.
            return quests.ReturnTime < 0 || quests.ReturnTime <= Clocks.time;
        }
    }

    void Awake() { instance = this; }

    void OnDestroy() { if (instance == this) instance = null; }

    void Update()
    {
        var now = available;
        // wasAvailable starts true, so onReturn fires only on a change from away to available,
        // once per trip.
        if (now && !wasAvailable) onReturn.Execute();
        wasAvailable = now;
    }

    public void SetTraningPath()
    {
        Player.Current.BoatQuests.Sail(TrainingTripTime);
    }
}

public class Airplane : MonoBehaviour
{
    public static Airplane instance;

    public event Action onReturn;

    public float FlightTime = 10f;

    void Awake() { instance = this; }

    void OnDestroy() { if (instance == this) instance = null; }

    public void Send(Action _onArrive)
    {
        StartCoroutine(Fly(_onArrive));
    }

    /// <summary>
    /// Arrival runs after one FlightTime and onReturn after a second one.
    /// </summary>
    IEnumerator Fly(Action _onArrive)
    {
        yield return new WaitForSeconds(FlightTime);
        _onArrive.Execute();
        yield return new WaitForSeconds(FlightTime);
        onReturn.Execute();
    }
}

public class DeskShipController : MonoBehaviour
{
    public static DeskShipController Instance;

    void Awake() { Instance = this; }

    void OnDestroy() { if (Instance == this) Instance = null; }

    public void BoatBoxInit()
    {
        var quests = Player.Current.BoatQuests.ActiveQuests;
        var boxes = GetComponentsInChildren<BoatBoxes>(true);
        for (int i = 0; i < boxes.Length; i++)
        {
            // Boxes beyond the quest count, inactive ones included, get a null quest.
            // Boat.instance must exist whenever a quest is present.
            var quest = i < quests.Count ? quests[i] : null;
            boxes[i].Init(quest);
            if (quest != null && Boat.instance.available) boxes[i].Load();
        }
    }
}
