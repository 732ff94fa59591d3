/*
 * Each click on this line's show button raises the static OnShowClicked, one event shared by every
 * QuestLine, so listeners cannot tell which line was clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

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
