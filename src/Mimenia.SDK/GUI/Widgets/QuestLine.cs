using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quest line of the HUD; its Show button reports that a quest was shown.
/// </summary>
public class QuestLine : MonoBehaviour
{
    public static event Action OnShowClicked;

    [SerializeField]
    Button showButton;

    void Awake()
    {
        showButton.onClick.AddListener(() =>
        {
            if (OnShowClicked != null)
                OnShowClicked();
        });
    }
}
