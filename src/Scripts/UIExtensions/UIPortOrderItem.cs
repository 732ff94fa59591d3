/*
 * One row of the port orders list, with four looks. An inactive row is hidden. A ready row scales
 * its check mark in. A done row fades in the top image and hides the label, list and icon. Any
 * other row is pending. A click passes the row's index and the row itself to the callback given in
 * Set.
 */
using System;
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;

public class UIPortOrderItem : GUIItem
{
    [SerializeField] Button button;
    [SerializeField] Text label;
    [SerializeField] Image icon;
    [SerializeField] Image box;
    [SerializeField] Image top;
    [SerializeField] Image list;
    
    [SerializeField] TweenAlpha topAlphaTweener;
    [SerializeField] TweenScale checkMarkScaleTweener;

    Action<int, UIPortOrderItem> onClick;
    /// <summary>
    /// Mirrors the done look. It is reset to false when the row is hidden.
    /// </summary>
    public bool _done;

    void Awake()
    {
        button.onClick.AddListener(() => {
            if (onClick != null) onClick(index, this);
        });
        
        // Sets both tweens to 0.2 s, with a bounce for the check mark.
        checkMarkScaleTweener.duration = .2f;
        checkMarkScaleTweener.method = UITweener.Method.BounceIn;
        topAlphaTweener.duration = .2f;
    }

    /// <summary>
    /// `ready` takes precedence over `done`. The done path returns early, so the icon sprite and
    /// the click callback keep their previous values.
    /// </summary>
    public void Set(bool active, bool ready = false, bool done = false, bool highlighted = false, Sprite icon = null, int amount = 1, Action<int, UIPortOrderItem> onClick = null)
    {
        if (!active) {
            gameObject.SetActive(false);
            _done = false;
            return;
        }
        _done = done;

        gameObject.SetActive(true);
        label.text = amount.ToString();


        if (ready) 
            Complete();
        else {
            if (done) {
                Done();
                return;
            }
            label.enabled = true;
            list.enabled = true;
            this.icon.enabled = true;
            topAlphaTweener.PlayReverse();
            checkMarkScaleTweener.PlayReverse();
        }
        this.icon.sprite = icon;
        this.onClick = onClick;
    }

    public void Complete() {
        label.enabled = true;
        list.enabled = true;
        icon.enabled = true;
        topAlphaTweener.PlayReverse();
        checkMarkScaleTweener.PlayForward();
    }

    public void Done() {
        _done = true;
        topAlphaTweener.PlayForward();
        checkMarkScaleTweener.PlayReverse();
        label.enabled = false;
        list.enabled = false;
        icon.enabled = false;
    }

    public void Highlight() {
    }
}
