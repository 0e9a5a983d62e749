/*
 * Shows achievement popups one at a time. setReward sets up an instance, creates the shared
 * persistent UI root and the static queue on first use, builds both tweens and enqueues the popup
 * at zero scale, so it stays hidden until it is promoted. The static update has to be called every
 * frame: it either promotes the next queued popup or advances the current one. Each popup slides
 * in with a bounce, waits, slides back out, then destroys itself and hands over to the next popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsPopper : MonoBehaviour
{
    /// <summary>
    /// Created by the first setReward call. Until then update finds no popup and does nothing.
    /// </summary>
    public static List<AchievementsPopper> _SPops;
    public static AchievementsPopper _SCurrentPop = null;

    private static Transform _SRoot = null;
    private const int DEPTH = 200;
    private const float OFFSET_X = 0.6f;
    private static Vector3 TARGET_OUT;
    private static Vector3 TARGET_IN;

    public UIAnchor _Anchor = null;
    public UILabel _Label1 = null;
    public UILabel _Label2 = null;
    public UILabel _LabelReward = null;
    public UISprite _Icon = null;
    public UIPanel _Panel = null;

    private int _Amount;
    private int _Reward;
    private int _Tier;
    private com.valnoza.config.generated.AchievementsEntry _Conf;

    private Tweener _Tween1 = null;
    private Tweener _Tween2 = null;
    /// <summary>
    /// Seconds the popup stays on screen; the countdown only starts after the slide-in tween has
    /// finished.
    /// </summary>
    private float _WaitTimer = 2;
    private float _Yoffset = 0;

    private void Awake()
    {
        Object.DontDestroyOnLoad(this.gameObject);
        // Scales with the square root of the width scale, so a widthScale of 4 gives -0.35.
        _Yoffset = -0.175f * Mathf.Sqrt(ScreenSizer.widthScale);
        // The off-screen X shrinks as the width scale grows: a widthScale of 2 gives 0.3.
        TARGET_OUT = new Vector3(OFFSET_X / ScreenSizer.widthScale, _Yoffset);
        TARGET_IN = new Vector3(0f, _Yoffset);
    }

    public void updateTransition()
    {
        // The popup survives scene loads, so its anchor references can be lost and are fetched
        // again here.
        if (_Anchor.container == null || _Anchor.camera == null)
        {
            setCameraRefs();
        }

        // Runs three phases in order: slide in, wait on the timer, then slide out.
        if (_Tween1 != null)
        {
            _Tween1.update(true);
            _Anchor.relativeOffset = new Vector2(_Tween1.progression.x, _Yoffset);

            if (!_Tween1.animating)
            {
                _Tween1 = null;
                // The reward is credited when the slide-in finishes.
                addMoney();
            }
        }
        else if (_WaitTimer > 0)
        {
            _WaitTimer -= Time.deltaTime;
        }
        else if (_Tween2 != null)
        {
            _Tween2.update(true);
            _Anchor.relativeOffset = new Vector2(_Tween2.progression.x, _Yoffset);

            if (!_Tween2.animating)
            {
                _Tween2 = null;
                destroy();
            }
        }
    }

    public static void update()
    {
        if (_SCurrentPop == null)
        {
            setNextPop(null);
        }
        else
        {
            _SCurrentPop.updateTransition();
        }
    }

    private void addMoney()
    {
        // Setting the reward to zero means it is credited only once, even though the focus and
        // pause handlers call this too.
        if (_Reward > 0)
        {
            SoftCurrencyManager.creditBalance(_Reward);
            _Reward = 0;
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        addMoney();
    }

    public void OnApplicationPause(bool p)
    {
        addMoney();
    }

    private void destroy()
    {
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }

        // Unity defers Destroy until the end of the frame, so this instance can still be compared
        // as the caller here.
        setNextPop(this);
    }

    private static void setNextPop(AchievementsPopper caller)
    {
        // Only the current popup can advance the queue. A null caller matches only when no popup
        // is current.
        if (caller == _SCurrentPop)
        {
            _SCurrentPop = null;
            if (_SPops != null && _SPops.Count > 0)
            {
                _SCurrentPop = _SPops[0];
                _SPops.RemoveAt(0);
                // Undoes the zero scale set in setReward, so the promoted popup becomes visible.
                _SCurrentPop.transform.localScale = Vector3.one;
                _SCurrentPop._Panel.depth = DEPTH;
            }
        }
    }

    private void setCameraRefs()
    {
        _Anchor.container = GeneralManager.getUIParent().gameObject;
        _Anchor.uiCamera = GameObject.Find("Camera").GetComponent <Camera>();
    }

    public void setReward(com.valnoza.config.generated.AchievementsEntry conf, int amount, int reward, int tier)
    {
        _Amount = amount;
        _Reward = reward;
        _Tier = tier;
        _Conf = conf;
        setCameraRefs();
        // Places the popup off screen before its first tween update.
        _Anchor.relativeOffset = new Vector2(OFFSET_X, 0f);

        // The first popup creates the root, copying the scale, position and layer of the current
        // UI parent.
        if (_SRoot == null)
        {
            _SPops = new List<AchievementsPopper>();
            _SRoot = (new GameObject("AchievementsRoot")).transform;
            UIRoot UIRootNode = _SRoot.gameObject.AddComponent<UIRoot>();
            UIRootNode.manualHeight = (int)ScreenSizer.DEV_RESOLUTION_H;
            UIRootNode.scalingStyle = UIRoot.Scaling.Constrained;

            Object.DontDestroyOnLoad(_SRoot.gameObject);
            _SRoot.localScale = _Anchor.container.transform.localScale;
            _SRoot.position = _Anchor.container.transform.position;
            _SRoot.gameObject.layer = _Anchor.container.layer;

        }

        this.transform.parent = _SRoot;
        // Zero scale keeps queued popups invisible until setNextPop promotes them.
        this.transform.localScale = Vector3.zero;

        _Tween1 = new Tweener();
        _Tween1.easeFromTo(TARGET_OUT, TARGET_IN, 1, new Tweener.TweenDelegate(Easing.BounceEaseOut), null);

        _Tween2 = new Tweener();
        _Tween2.easeFromTo(TARGET_IN, TARGET_OUT, 1, new Tweener.TweenDelegate(Easing.QuadEaseOut), null);

        addToQueue();

        setTexts();
    }

    private void setTexts()
    {
        string desc = _Conf.DescTid;
        // A key ending in an underscore gets the tier appended, so "X_" with tier 3 becomes "X_3".
        if (desc.EndsWith("_")) desc += _Tier;
        string text = TextManager.Instance.getText(desc, new string[] { _Amount.ToString() });
        string txt1 = string.Empty;
        string txt2 = string.Empty;

        // A percent sign marks where the icon sits between two text halves. Only the first two
        // parts are used.
        if (text.Contains("%"))
        {
            _Label1.overflowMethod = UILabel.Overflow.ResizeFreely;

            if (_Conf.IconAtlas != null)
            {
                _Icon.atlas = Resources.Load<UIAtlas>(_Conf.IconAtlas);
            }

            _Icon.spriteName = _Conf.IconName;
            _Icon.gameObject.SetActive(true);
            Utils.setUISpriteSize(_Icon, 100, true);
            string[] split = text.Split('%');
            txt1 = split[0] + " ";
            txt2 = split[1] + " ";
        }
        else
        {
            txt1 = text + " ";
            _Icon.gameObject.SetActive(false);
            _Label2.gameObject.SetActive(false);

            _Label1.overflowMethod = UILabel.Overflow.ShrinkContent;
            _Label1.width = 530;
        }

        _Label1.text = txt1;
        _Label2.text = txt2;

        // Lays the items out left to right: label one, a 5-unit gap, the icon, another gap, then
        // label two.
        _Icon.transform.localPosition = new Vector2(_Label1.transform.localPosition.x + _Label1.width + 5, _Icon.transform.localPosition.y);
        _Label2.transform.localPosition = new Vector2(_Icon.transform.localPosition.x + _Icon.width + 5, _Label2.transform.localPosition.y);

        _LabelReward.text = _Reward.ToString();
    }

    private void addToQueue()
    {
        _SPops.Add(this);
    }
}
