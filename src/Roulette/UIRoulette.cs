/*
 * A prize wheel window. Awake lays out 24 lights, OnShow wires the buttons and deals prizes to
 * sectors, and a roll runs the hinge motor for one second before the wheel coasts. Update blinks
 * the lights every 0.25 s and, on the same ticks, watches angular velocity. Once the wheel slows,
 * StopRolling passes UIRouletteSector.LastCollided's item to Polo. The button's action depends on
 * Polo.state, and LookDown reads the static rolling flag.
 */
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIRoulette : WindowBase
{
    [SerializeField]
    private Color[] colors;

    [SerializeField]
    private RectTransform detector;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button rollButton;

    [SerializeField]
    private Button rollButton2;

    public Image pointImage; //main item with auto-gen size
    private Image[] pointImages; // all items

    public Transform roll; //parent for sectors and pointer images
    private HingeJoint2D joy;

    public Rigidbody2D rollerCircle;

    public Text muxText;

    public Mimenia.SDK.GUI.UILocale extraBtnText;

    /// <summary>
    /// Runs once. i from 32 down to 0 skips multiples of 4, which leaves exactly 24 slots at 11.25°
    /// steps with every 45° mark empty. They lie on a circle whose radius is the template's
    /// distance from the centre, measured clockwise from up; e.g. i = 7 sits at 78.75°. The first
    /// slot reuses pointImage itself and the others are copies.
    /// </summary>
    private void ReGenPoints()
    {
        if (pointImages==null)
        {
            float scale = pointImage.rectTransform.anchoredPosition.magnitude;
            pointImages = new Image[24];

            Image point=null;
            int pointCount = 0;
            int step = 4;
            for (int i = 32;i>=0;i--)
            {
                if(i%step!=0)
                {
                    if(point==null)
                    {
                        point = pointImage;
                    }
                    else
                    {
                        point = Object.Instantiate(pointImage.gameObject).GetComponent<Image>();
                    }
                    point.transform.parent = roll;
                    point.transform.localScale = Vector3.one;
                    point.rectTransform.anchoredPosition = new Vector2(Mathf.Sin(11.25f*Mathf.Deg2Rad*i)*scale,Mathf.Cos(11.25f*Mathf.Deg2Rad*i)*scale);
                    pointImages[pointCount++] = point;
                }
            }
        }
    }

    public Mimenia.SDK.Items.Item[] prizes;

    private bool init;

    private float blinkTimer = 0f;
    private int colorShift = 0;

    private void Update()
    {
        blinkTimer-=Time.deltaTime;
        if(blinkTimer<0)
        {
            blinkTimer = 0.25f;
        }
        else
        {
            return;
        }

        colorShift++;
        if(colorShift>3)
        {
            colorShift=0;
        }

        // Each tick shifts the pattern one step, so colors chase around the ring. colors needs at
        // least 4 entries.
        for(int i=0;i<pointImages.Length;i++)
        {
            pointImages[i].color = colors[(colorShift+i)%4];
        }

        // Stopping takes two stages: _roll arms once the speed is under 100, then the wheel stops
        // once |angular velocity| is at most 10 (its square ≤ 100).
        if (rolling)
        {
            if(_roll)
            {
                if (rollerCircle.angularVelocity * rollerCircle.angularVelocity <= 100f)
                {
                    StopRolling();
                }
            }
            else if (rollerCircle.angularVelocity < 100f && rollerCircle.angularVelocity > -100f)
            {
                _roll = true;
            }
        }

    }

    public static bool rolling = true;
    private bool _roll = false;

    /// <summary>
    /// With init already set, ReFillPrizes(false) doesn't redeal, so only the labels refresh and
    /// the winning sector stays as it is.
    /// </summary>
    private void StopRolling()
    {
        rolling = false;
        _roll = false;
        rollerCircle.angularVelocity = 0f;

        Polo.SetBonus(UIRouletteSector.LastCollided.myItem);

        ReFillPrizes(false);
    }

    protected override void Awake()
    {
        base.Awake();
        joy = roll.GetComponent<HingeJoint2D>();
        ReGenPoints();
    }

    public override void OnShow()
    {
        BeforeShow();

        closeButton.onClick.AddListener(() =>
        {
            Close();
        });

        rollButton.onClick.AddListener(doRoll);

        rollButton2.onClick.AddListener(doRoll);
        joy.useMotor = false;
        rolling = false;

        // While a prize is waiting to be collected, the sectors keep their prizes unless nothing
        // has been dealt yet.
        ReFillPrizes(Polo.state != PoloState.getprize);
    }

    /// <summary>
    /// Deals without replacement, so prizes needs at least as many entries as there are sectors. A
    /// pending awardItem overrides the third sector found and turns the wheel to -22.5°. Labels are
    /// rebuilt on every call; e.g. multiplier 3 gives "X3".
    /// </summary>
    private void ReFillPrizes(bool change = true)
    {
        if (change || !init)
        {
            UIRouletteSector[] sectors = GetComponentsInChildren<UIRouletteSector>(true);
            var prizePool = new System.Collections.Generic.List<Mimenia.SDK.Items.Item>(prizes);
            foreach (var sector in sectors)
            {
                int rnd = UnityEngine.Random.Range(0, prizePool.Count);
                sector.Init(prizePool[rnd]);
                prizePool.RemoveAt(rnd);
            }

            if (Polo.awardItem != null)
            {
                rollerCircle.MoveRotation(-22.5f);
                sectors[2].Init(Polo.awardItem);
            }
        }
        extraBtnText.Localize("roulete_" + Polo.state.ToString());
        muxText.text = "X" + Polo.multiplier.ToString();
        init = true;
    }

    public override void OnHide()
    {
        base.OnHide();

        // Removes the listeners OnShow added, so reopening doesn't stack them.
        closeButton.onClick.RemoveAllListeners();
        rollButton.onClick.RemoveAllListeners();
        rollButton2.onClick.RemoveAllListeners();
    }

    public void LoadData()
    {
        Open();
    }

    private void doRoll()
    {
        switch(Polo.state)
        {
            case PoloState.roll:
                // A press while the wheel still spins faster than 100 starts another one-second
                // motor push.
                if (!rolling ||
                    rollerCircle.angularVelocity > 100f ||
                    rollerCircle.angularVelocity < -100f)
                {
                    StartCoroutine(roller());
                }
                break;
            case PoloState.getprize:
                Polo.AddItems();
                Close();
                break;
            default:
                Polo.ShowBanner();
                Close();
                break;
        }
    }

    private IEnumerator roller()
    {
        rolling = true;
        joy.useMotor = true;
        yield return new WaitForSeconds(1f);
        joy.useMotor = false;
    }

    public static void Show()
    {
        GUIManager.Instanse.GetWindow<UIRoulette>().LoadData();
    }
}
