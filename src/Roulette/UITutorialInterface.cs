/*
 * A tutorial speech bubble driven by the static Show. Show sets the text, stores a continuation
 * callback, anchors the panel to a corner and shows either a copy of a mob prefab or an animated
 * parrot. Closing waits two frames and is cancelled when a new step arrives. The pending callback
 * runs through NextStep, the deferred close, OnHide or its replacement. A one-frame justShown flag
 * stops camera clicks and weak hides from closing a fresh step. Mob copies are cached in allMobs
 * and reused by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Extensions;
using Mimenia.SDK.GUI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UITutorialInterface: WindowBase
{
    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Text text;

    /// <summary>
    /// Set in Init; NextButton reads it, so it needs the window to be initialised.
    /// </summary>
    private static UITutorialInterface instance;

    private bool justShown;

    /// <summary>
    /// Continuation of the current step. Every path that ends or replaces a step runs it first.
    /// </summary>
    private event Action OnNext;

    private Coroutine CloseRoutine;

    [SerializeField]
    private float animDelay = 8f;

    [SerializeField]
    private GameObject mobParent;

    [SerializeField]
    private GameObject ParrotParent;

    [SerializeField]
    private Animator myAnimator;

    public enum TutorialPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    [SerializeField]
    private GameObject zerdSmall;
    [SerializeField]
    private GameObject zerdBig;

    [SerializeField]
    private RectTransform panel;

    [SerializeField]
    private Transform bg;

    [SerializeField]
    private RectTransform frame;

    [SerializeField]
    private Transform parrot;

    [SerializeField]
    private RectTransform parrotAnim;

    private Vector2 bgScale;
    private Vector2 pivotFrame;
    private Vector2 anchorPanel;

    private List<GameObject> allMobs = new List<GameObject>();

    /// <summary>
    /// True only for a level 1 player with no experience, which picks the play button over the next
    /// button.
    /// </summary>
    private bool isFirstLoad => Player.Current.level == 1 && (int)Player.Current.Items.Experience.Count < 1;

    /// <summary>
    /// With no callback both buttons stay hidden, since there is no next step.
    /// </summary>
    private void ButtonActive()
    {
        playButton.gameObject.SetActive(OnNext != null && isFirstLoad);
        nextButton.gameObject.SetActive(OnNext != null && !isFirstLoad);
    }

    public static Button NextButton => instance.isFirstLoad ? instance.playButton : instance.nextButton;

    /// <summary>
    /// Waiting two frames gives Show time to call CloseCancel and keep the bubble open for a new
    /// step. The routine handle is cleared last, which lets Close schedule again.
    /// </summary>
    private IEnumerator TimeoutClose()
    {
        yield return null;
        yield return null;
        base.Close();
        OnNext.Execute();
        OnNext = null;
        CloseRoutine = null;
        yield break;
    }

    private IEnumerator JustShownRoutine()
    {
        justShown = true;
        yield return null;
        justShown = false;
        yield break;
    }

    public override void Close()
    {
        // A pending close, a closed window or an inactive object each make this a no-op.
        if (IsOpened && gameObject != null && gameObject.activeSelf && CloseRoutine == null)
        {
            CloseRoutine = StartCoroutine(TimeoutClose());
        }
    }

    private void CloseCancel()
    {
        if (CloseRoutine != null)
        {
            StopCoroutine(CloseRoutine);
            CloseRoutine = null;
        }
    }

    /// <summary>
    /// The close is only scheduled. The callback runs now and is cleared before the deferred close
    /// reaches its own call.
    /// </summary>
    public void NextStep()
    {
        Close();
        OnNext.Execute();
        OnNext = null;
    }

    public override void Init()
    {
        base.Init();
        instance = this;
    }

    protected override void Awake()
    {
        base.Awake();
        Settings = WindowSettings.Popup;
    }

    public override void OnShow()
    {
        // Clearing first keeps repeated showings from stacking NextStep. The play button is not
        // wired here.
        nextButton.onClick.RemoveAllListeners();
        nextButton.onClick.AddListener(NextStep);
    }

    public override void OnHide()
    {
        GameCamera.OnClick -= OnClick;
        nextButton.onClick.RemoveAllListeners();
        // Runs the pending callback even when the bubble is hidden another way.
        OnNext.Execute();
        OnNext = null;
    }

    private void OnClick(Transform _transform)
    {
        if (!justShown)
        {
            Close();
        }
    }

    public static void Show(string _text, [CanBeNull] Action _onNext, TutorialPosition _position = TutorialPosition.TopLeft, bool _forceButton = false, GameObject mob = null, GameObject customer = null)
    {
        var _instance = GUIManager.Instanse.GetWindow<UITutorialInterface>();
        _instance.text.text = _text;
        if (Language.ReverseWrap) _instance.text.ReWrap();

        // The replaced step's callback runs before the new one is stored.
        _instance.OnNext.Execute();
        _instance.OnNext = _onNext;
        _instance.ButtonActive();

        // Unsubscribing first prevents double registration. Click-to-close is used only with no
        // callback and _forceButton set.
        GameCamera.OnClick -= _instance.OnClick;
        if (_onNext == null && _forceButton)
        {
            GameCamera.OnClick += _instance.OnClick;
        }

        // Cancels a close still waiting out its two frames, so a follow-up step reuses the open
        // window.
        _instance.CloseCancel();
        if (!_instance.IsOpened)
        {
            _instance.Open();
        }
        _instance.SetPosition(_position);

        if(mob != null)
            _instance.ShowMob(mob);
        else if(customer != null)
            _instance.ShowMob(customer);
        else
            _instance.ShowParrot();

        // Coroutines can't start on an inactive object, so the justShown guard is skipped in that
        // case.
        if (_instance.gameObject.activeSelf)
        {
            _instance.StartCoroutine(_instance.JustShownRoutine());
        }
    }

    /// <summary>
    /// A weak hide is ignored while justShown is set, the frame after Show. A normal hide always
    /// schedules the close of an open bubble.
    /// </summary>
    public static void Hide(bool _weak = false)
    {
        UITutorialInterface instance = GUIManager.Instance.GetWindow<UITutorialInterface>();
        if (instance.IsOpened)
        {
            if (!_weak || !instance.justShown)
            {
                instance.Close();
            }
        }
    }

    public static bool IsOpen()
    {
        UITutorialInterface inst = GUIManager.Instance.GetWindow<UITutorialInterface>();

        if (inst == null)
        {
            return false;
        }

        return inst.IsOpened;
    }

    /// <summary>
    /// Uses the same placement and character choice as Show, without text, callbacks or click
    /// handling. A customer is shown by its entity prefab.
    /// </summary>
    public static void TestShow(TutorialPosition _position = TutorialPosition.BottomRight, GameObject mob = null, EntityCustomer customer = null)
    {
        var _instance = GUIManager.Instanse.GetWindow<UITutorialInterface>();
        if (!_instance.IsOpened)
        {
            _instance.Open();
        }
        _instance.SetPosition(_position);

        if (mob != null)
            _instance.ShowMob(mob);
        else if (customer != null)
            _instance.ShowMob(customer.EntityData.prefab);
        else
            _instance.ShowParrot();
    }

    /// <summary>
    /// StartAnim stops all coroutines before the Spine loop starts here, so a mob with both an
    /// Animator and Spine keeps both loops.
    /// </summary>
    private void StartClickerAnim(GameObject clicker)
    {
        StopAllCoroutines();
        var animationOptions = new List<string>();
        UnitAppearance unitApp = clicker.GetComponent<UnitAppearance>();
        if (unitApp != null)
        { 
            animationOptions = unitApp.IdleAnimationStates;
        }

        Animator anim = clicker.GetComponent<Animator>() ?? clicker.GetComponentInChildren<Animator>();
        if (anim != null)
        {
            StartAnim(anim);
        }

        SkeletonAnimation spine = clicker.GetComponent<SkeletonAnimation>();
        if (spine != null)
        {
            StartCoroutine(UpdateClickerAnimation(spine, animationOptions));
        }
    }

    /// <summary>
    /// Alternates a random idle state from UnitAppearance for 1.5 s with "sidit" for animDelay
    /// seconds. With no idle states, only "sidit" is ever set.
    /// </summary>
    private IEnumerator UpdateClickerAnimation(SkeletonAnimation spine, List<string> idleAnimationStates)
    {
        while (true)
        {
            if (idleAnimationStates.Count > 0)
                spine.AnimationName = idleAnimationStates[Random.Range(0, idleAnimationStates.Count)];
            yield return new WaitForSeconds(1.5f);
       
            spine.AnimationName = "sidit";
            yield return new WaitForSeconds(animDelay);
        }
    }

    private void HideMobsPrefabs()
    {
        foreach (var visibleObject in allMobs)
        {
            visibleObject.SetActive(false);
        }
    }

    /// <summary>
    /// Copies carry their prefab's name, so a name match reuses a copy. Crab names get their own
    /// parent offset, and a miss falls through to SetMobsPrefab.
    /// </summary>
    private void ShowMobsPrefab(GameObject prefab)
    {
        HideMobsPrefabs();
        foreach (var visibleobject in allMobs)
        {
            if (prefab.name.Contains(visibleobject.name))
            {
                mobParent.transform.localPosition = visibleobject.name.Contains("crab") ? new Vector3(100f, -65f, -2f) : new Vector3(75f, -95f, -2f);
                visibleobject.SetActive(true);
                StartClickerAnim(visibleobject);
                return;
            }
        }

        SetMobsPrefab(prefab);
    }

    /// <summary>
    /// Builds a display-only copy. The listed behaviours and the box collider are disabled, the
    /// object and its sprites move to layer 5 (Unity's UI layer), and sprites sort 50 higher. Crabs
    /// scale to 1.5; other copies get the inverse of the child animator's x scale. For example, an
    /// animator scaled 2 gives 0.5, so the two cancel when it is a direct child.
    /// </summary>
    private void SetMobsPrefab(GameObject prefab)
    {
        GameObject mob = Instantiate(prefab);
        var app = mob.GetComponent<UnitAppearance>();
        if(app != null)
            app.enabled = false;
        var billboard = mob.GetComponent<Billboard>();
        if (billboard != null)
            billboard.enabled = false;
        var yardUnit = mob.GetComponent<YardUnit>();
        if (yardUnit != null)
            yardUnit.enabled = false;
        var spinePerson = mob.GetComponent<SpinePerson>();
        if (spinePerson != null)
            spinePerson.enabled = false;
        var boxCollider = mob.GetComponent<BoxCollider>();
        if (boxCollider != null)
            boxCollider.enabled = false;
        var clickerObj = mob.GetComponent<ClickerObject>();
        if (clickerObj != null)
            clickerObj.enabled = false;

        mob.gameObject.layer = 5;
        mob.name = prefab.name;
        mob.transform.SetParent(mobParent.transform);
        mobParent.transform.localPosition = mob.name.Contains("crab") ? new Vector3(100f, -65f, -2f) : new Vector3(75f, -95f, -2f);

        var spriteRenderers = mob.GetComponentsInChildren<SpriteRenderer>();
        mob.layer = 5;
        foreach (var renderer in spriteRenderers)
        {
            renderer.gameObject.layer = 5;
            renderer.sortingOrder += 50;
        }

        var animator = mob.GetComponentInChildren<Animator>();
        mob.SetActive(false);
        
        mob.transform.SetParent(mobParent.transform);
        mob.transform.localPosition = Vector3.zero;
        mob.transform.localScale = mob.name.Contains("crab") ? Vector3.one * 1.5f : animator == null ? Vector3.one : Vector3.one * (1f / animator.transform.localScale.x);
        mob.transform.rotation = new Quaternion(0, 0, 0, 0);
        mob.SetActive(true);
        allMobs.Add(mob);
        StartClickerAnim(mob);
    }

    private void StartAnim(Animator anim)
    {
        anim.CrossFade("Hello", 0f);
        StopAllCoroutines();
        StartCoroutine(UpdateAnimation(anim));
    }

    /// <summary>
    /// Every animDelay seconds picks "Hello" or "Wait" with equal odds, since Random.Range(0, 2) on
    /// ints yields only 0 or 1.
    /// </summary>
    private IEnumerator UpdateAnimation(Animator mobAnimator)
    {
        while(true)
        {
            yield return new WaitForSeconds(animDelay);

            var nextState = Random.Range(0, 2) == 0 ? "Hello" : "Wait";
            mobAnimator.CrossFade(nextState, 0f);
        }
    }

    public void ShowMob(GameObject entityCustomer)
    {
        StopAllCoroutines();
        ParrotParent.SetActive(false);
        mobParent.SetActive(true);

        ShowMobsPrefab(entityCustomer);
    }

    /// <summary>
    /// Integer Random.Range(1, 5) yields 1 to 4, used as the animator state name, e.g. "3". The
    /// parrot's anim transform is reset first.
    /// </summary>
    private void StartParrotRandomAnimation()
    {
        int rnd = UnityEngine.Random.Range(1, 5);
        parrotAnim.localPosition = new Vector3(10f, -45f, 0f);
        myAnimator.CrossFade(rnd.ToString(), 0f);
    }

    private IEnumerator UpdateParrotAnimation()
    {
        while (true)
        {
            StartParrotRandomAnimation();
            yield return new WaitForSeconds(animDelay);
        }
    }

    private void ShowParrot()
    {
        ParrotParent.SetActive(true);
        mobParent.SetActive(false);
        StopAllCoroutines();
        if (gameObject.activeSelf)
        {
            StartCoroutine(UpdateParrotAnimation());
        }
    }

    /// <summary>
    /// Each corner pins the panel to that corner and the frame to the middle of the left or right
    /// edge. Right-hand corners mirror the background and parrot horizontally. Top corners show
    /// zerdSmall and bottom corners show zerdBig. For example, BottomRight gives panel (1,0), frame
    /// (1,0.5) and scale (-1,1).
    /// </summary>
    public void SetPosition(TutorialPosition pos)
    {
        switch (pos)
        {
            case TutorialPosition.TopLeft:
                bgScale.Set(1f, 1f);
                anchorPanel.Set(0f, 1f);
                pivotFrame.Set(0f, 0.5f);

                zerdSmall.SetActive(true);
                zerdBig.SetActive(false);
                break;
            case TutorialPosition.TopRight:
                bgScale.Set(-1f, 1f);
                anchorPanel.Set(1f, 1f);
                pivotFrame.Set(1f, 0.5f);

                zerdSmall.SetActive(true);
                zerdBig.SetActive(false);
                break;
            case TutorialPosition.BottomLeft:
                bgScale.Set(1f, 1f);
                anchorPanel.Set(0f, 0f);
                pivotFrame.Set(0f, 0.5f);

                zerdSmall.SetActive(false);
                zerdBig.SetActive(true);
                break;
            case TutorialPosition.BottomRight:
                bgScale.Set(-1f, 1f);
                anchorPanel.Set(1f, 0f);
                pivotFrame.Set(1f, 0.5f);

                zerdSmall.SetActive(false);
                zerdBig.SetActive(true);
                break;
        }
        // Pivot and both anchors share one point, so each rect is pinned to that point of its
        // parent.
        frame.pivot = pivotFrame;
        frame.anchorMin = pivotFrame;
        frame.anchorMax = pivotFrame;

        panel.pivot = anchorPanel;
        panel.anchorMin = anchorPanel;
        panel.anchorMax = anchorPanel;

        bg.localScale = bgScale;
        parrot.localScale = bgScale;
    }

}
