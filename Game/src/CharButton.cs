/*
 * A pooled letter tile on the board that tracks press, hint and removal states and drives their
 * look with DOTween. After IRecycledInit or Init resets it, InitWithButtonID loads its character
 * and, for a first letter, its colour. Input then moves it through OnEffectivePress, OnCancelPress
 * and OnHinted, and OnEliminateTween ends by handing it back to the pool. Reset is the common
 * return point: it kills tweens and restores every visual part. It listens for two level messages
 * through MessageEventMgr from Start until OnDestroy.
 */
using DG.Tweening;
using SelbeRix.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharButton : MonoRecyclableObject, IMessageObserver
{
    [SerializeField]
    private Text textChar;		// 字母

    public Image imageShadow;	// not used
    public Image imageShadowDark;	// 阴影
    public Image imageShadowLight;	// 高亮
    public GameObject content;	// provides效果
    public Image bottomImage;	// 底图

    public Image hintImage;		// 提示的底图/效果

    public Image coverImage;	// 按压的底图

    public Transform rewardLayer;	// 奖励图标

    public Transform effectLayer;	// not used

    public BasicEventTrigger triggerArea;	// 事件触发器

    public Image connectArrow;	// 之前方向箭头

    // 透明组件
    public CanvasGroup cgContent;

    [SerializeField]
    public Vec2 real_coordinate; // real coordinate in its Level

    private RectTransform _rectTransform;

    /// <summary>
    /// False while in EliminateTween, which both the eliminate and the shuffle-out animations set;
    /// every other state allows reuse.
    /// </summary>
    public bool CanReuse
    {
        get
        {
            if (this.state == State.EliminateTween)
            {
                return false;
            }
            return true;
        }
    }

    public RectTransform rectTransform
    {
        get
        {
            // The component is fetched on first use and cached.
            if (!this._rectTransform)
            {
                this._rectTransform = GetComponent<RectTransform>();
            }
            return this._rectTransform;
        }
    }

    private ButterflyCoinItem butterflyCoinItem;	// 金币动画
    private PuzzleStarItem puzzleStarItem;
    private NormalCoinItem normalCoinItem;	// 奖励的事物Item
    public ButterflyCoinItem ButterflyCoin
    {
        get
        {
            return this.butterflyCoinItem;
        }
    }
    public PuzzleStarItem PuzzleStar
    {
        get
        {
            return this.puzzleStarItem;
        }
    }
    public NormalCoinItem NormalCoin
    {
        get
        {
            return this.normalCoinItem;
        }
    }

    /// <summary>
    /// Counts first-letter tiles set up since the last ResetGlobalColorIndex; it only feeds the
    /// warning in InitWithButtonID and never picks a colour.
    /// </summary>
    private static int s_globalColorIndex = 0;
    public static void ResetGlobalColorIndex()
    {
        s_globalColorIndex = 0;
    }

    private int _colorIndex = -1; // those without special char bottom will be -1
    public int ColorIndex { get { return this._colorIndex; } }

    /// <summary>
    /// Restored by Reset and OnCancelPress; it starts at one and is read back from the cover in
    /// Init.
    /// </summary>
    private Vector3 _coverScaleOriginal = 1.0f * Vector3.one;

    private State _state;   // 当前状态
    public State state
    {
        get
        {
            return this._state;
        }
    }

    /// <summary>
    /// Decides whether OnCancelPress returns the tile to Hinted or to Unpressed.
    /// </summary>
    private bool hinted = false; // 是否被提示过

    private int _buttonID;  // i.e. coordinate in 1D array, not scene coordinate
    public int ButtonID
    {
        get
        {
            return this._buttonID;
        }
        set
        {
            this._buttonID = value;
        }
    }

    public string character
    {
        get
        {
            return this.textChar.text;
        }
    }

    private bool _withReward;

    /// <summary>
    /// Registration waits until Start, which runs once the tile is first active; OnDestroy removes
    /// it again.
    /// </summary>
    void Start()
    {

        MessageEventMgr.Instance.RegisterObserver(this);
    }

    void OnDestroy()
    {
        MessageEventMgr.Instance.RemoveObserver(this);
    }

    /// <summary>
    /// The cell's value from the level data becomes the tile's text.
    /// </summary>
    public void UpdateCharValue()
    {
        this.textChar.text = LevelDataMgr.Instance.GetCharValueByCellId(this.ButtonID).ToString();
    }

    public void UpdateCharBottomBg()
    {
        // The coloured bottom is used only for a tile with a colour index while SpecialFirstLetter
        // is on; every other tile gets the normal bottom.
        if (this._colorIndex != -1 && GameConst.SpecialFirstLetter)
        {
            this.bottomImage.sprite = GameSprites.Instance.GetFirstLetterSprite(this._colorIndex).charBottom;
        }
        else
        {
            this.bottomImage.sprite = GameSprites.Instance.charBottomNormal;
        }
    }

    public bool IsTheFirstLetter()
    {
        // A cell whose content type id is 1 counts as a first letter.
        return LevelDataMgr.Instance.GetContentInfoByID(this.ButtonID).TypeId == 1;
    }

    /// <summary>
    /// A later UpdateCharBottomBg or InitWithButtonID replaces this random sprite.
    /// </summary>
    public void UseRandomBottomBg()
    {
        this.bottomImage.sprite = GameSprites.Instance.GetRandomCharBottomSprite();
    }

    public bool WithReward
    {
        get
        {
            return this._withReward;
        }
    }

    public enum State
    {
        Free,
        Unpressed,
        Pressed,
        Hinted,
        WrongAnswerTween,
        EliminateTween
    }

    /// <summary>
    /// Kills tweens on the root transform only; content and image tweens are killed where they
    /// start.
    /// </summary>
    public void SetTweenComplete()
    {
        transform.DOKill();
    }


    public override void IRecycledInit(object arg = null)
    {
        this.Init();
    }

    /// <summary>
    /// Runs Reset both before and after setting the pool flags, removing any reward and clearing
    /// the id, and captures the cover scale in between; InitWithButtonID is still needed to load a
    /// character.
    /// </summary>
    public void Init()
    {
        this.Reset();

        this.SetUnrecyclable();
        this.SetExposed();

        this.SetReward(false);
        this.ButtonID = 0;

        this._coverScaleOriginal = this.coverImage.transform.localScale;

        this.Reset();
    }

    public override void IRecycledReset(object arg = null)
    {
        // Unlike Init, this keeps ButtonID and any reward.
        SetUnrecyclable();
        SetExposed();
        this.Reset();
    }

    /// <summary>
    /// Scales only the content child and leaves the root transform's scale alone.
    /// </summary>
    public void SetInnerScale(Vector3 p_vec3Scale)
    {
        this.content.transform.localScale = p_vec3Scale;
    }

    /// <summary>
    /// Reads x only, so a non-uniform scale reports its x factor.
    /// </summary>
    public float GetInnerScale()
    {
        return this.content.transform.localScale.x;
    }

    public void InitWithButtonID(int buttonID)
    {
        this.ButtonID = buttonID;
        this.UpdateCharValue();

        // Reset leaves _colorIndex at -1, so only first letters get a colour; other tiles keep -1
        // and the normal bottom.
        if (IsTheFirstLetter())
        {
            this._colorIndex = _getColorIndexByButtonID(buttonID);
            this.UpdateCharBottomBg();
            s_globalColorIndex++;
            if (s_globalColorIndex >= 10)
            {
                Debugger.LogDError("globalColorIndex is out of control: " + s_globalColorIndex);
            }

            // The hint image copies the bottom sprite, so a hinted first letter keeps its colour.
            this.hintImage.sprite = this.bottomImage.sprite;
        }
        else
        {
            this.hintImage.sprite = GameSprites.Instance.charBottomNormal;
            this.UpdateCharBottomBg();
        }
    }

    private int _getColorIndexByButtonID(int buttonID)
    {
        // Integer division drops the last three digits: 1002 gives 1 − 1 = 0, 3005 gives 2, and
        // any id of 1000 or less gives 0.
        if (buttonID > 1000)    // we need convert to be 0/1/2/3 (not use char index any more
        {
            return buttonID / 1000 - 1; // i.e. 1001/1002/1003/1004 will be 0/1/2/3
        }
        return 0;
    }

    /// <summary>
    /// Clears the hinted flag, so a recycled tile does not go back to Hinted. Killing tweens first
    /// stops a recycled tile from finishing an earlier move or scale.
    /// </summary>
    public void Reset()
    {
        this._state = State.Free;
        this.hinted = false;
        this._colorIndex = -1;
        SetTweenComplete();
        this.gameObject.SetActive(true);
        this.gameObject.transform.localScale = Vector3.one;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        content.SetActive(true);
        this.bottomImage.gameObject.SetActive(true);
        this.hintImage.gameObject.SetActive(false);
        this.coverImage.gameObject.SetActive(false);
        // Shadows go transparent without a fade, so a reused tile shows nothing of an earlier
        // press.
        this.showShadowLight(false, 0, false);
        this.HideConnectFrom();
        this.SetTriggerEnable(true);

        this.textChar.color = MonoSingleton<GameTween>.Instance.CharacterButtonUnpressedColor;

        this.coverImage.transform.localScale = this._coverScaleOriginal;

        // Content drops back to rest at once rather than animating.
        this.pullContentLayer(false, false);
    }

    public void SetTriggerEnable(bool enabled = true)
    {
        // Switches the trigger area's whole GameObject on or off.
        triggerArea.gameObject.SetActive(enabled);
    }

    public void SetDisableAndRecyclable()
    {
        // Marks the tile for the pool before deactivating it.
        this.SetRecyclable();
        this.gameObject.SetActive(false);
    }

    public void CharacterButtonEnable()
    {
        this.gameObject.SetActive(true);
    }

    public void SetReward(bool withReward, bool isShowNow = true)
    {
        // The flag is stored even when a reward object already exists and none is added.
        this._withReward = withReward;

        if (withReward)
        {
            // Only one reward object is kept: a non-empty layer logs an error, and the existing
            // references stay.
            if (this.rewardLayer.childCount == 0)
            {
                string type = "NormalCoinItem";
                // Daily mode uses the star item; Arcade and every other mode use the normal coin.
                switch (GameApp.Mode)
                {
                    case GameMode.Arcade:
                        break;
                    case GameMode.Daily:
                        type = "PuzzleStarItem";
                        break;
                    default:
                        break;
                }

                GameObject normalCoinPrefab = PrefabMgr.Instance.loadItemPrefab(type);
                GameObject nc = Object.Instantiate(normalCoinPrefab);
                nc.transform.SetParent(this.rewardLayer, false);
                nc.transform.localScale = Vector3.one;
                nc.transform.localPosition = Vector3.zero;

                // All three lookups run, and GetComponent returns null for any component the
                // instance lacks.
                this.butterflyCoinItem = nc.GetComponent<ButterflyCoinItem>();
                this.puzzleStarItem = nc.GetComponent<PuzzleStarItem>();
                this.normalCoinItem = nc.GetComponent<NormalCoinItem>();
            }
            else
            {
                UnityEngine.Debug.LogError("already have something in rewardLayer");
            }
        }
        else
        {
            // Clearing drops all three references before emptying the layer.
            this.butterflyCoinItem = null;
            this.puzzleStarItem = null;
            this.normalCoinItem = null;
            Utility.RemoveAllChildren(this.rewardLayer);
        }

        // Shows or hides whichever reward items exist; with no reward all three are null and
        // nothing happens.
        if (isShowNow)
        {
            if (this.butterflyCoinItem != null)
                this.butterflyCoinItem.showCoin(true);
            if (this.puzzleStarItem != null)
                this.puzzleStarItem.showCoin(true);
            if (this.normalCoinItem != null)
                this.normalCoinItem.showCoin(true);
        }
        else
        {
            if (this.butterflyCoinItem != null)
                this.butterflyCoinItem.showCoin(false);
            if (this.puzzleStarItem != null)
                this.puzzleStarItem.showCoin(false);
            if (this.normalCoinItem != null)
                this.normalCoinItem.showCoin(false);
        }
    }

    public void ShowRewardEffect(bool isShow)
    {
        // Only the first item found plays, in the order butterfly, star, normal; the coroutine
        // runs on this tile, so it stops if the tile is deactivated.
        if (this.butterflyCoinItem != null)
            StartCoroutine(this.butterflyCoinItem.ShowFadeEffect(isShow));
        else if (this.puzzleStarItem != null)
            StartCoroutine(this.puzzleStarItem.ShowFadeEffect(isShow));
        else if (this.normalCoinItem != null)
            StartCoroutine(this.normalCoinItem.ShowFadeEffect(isShow));
        else
            Debugger.LogDError("error here...");

    }



    /// <summary>
    /// Ignored while already Pressed. A non-manual call shows the cover, the shadow and the pressed
    /// text colour but leaves the state, the cover sprite and the content height unchanged.
    /// </summary>
    public void OnEffectivePress(int colorIndex = -1, bool isManual = true)
    {
        if (this._state != State.Pressed)
        {
            if (isManual)
            {
                this._state = State.Pressed;
            }

            // With SpecialFirstLetter off, every press uses palette entry 0 instead of the
            // caller's colour or -1.
            if (!GameConst.SpecialFirstLetter)
            {
                colorIndex = 0;
            }

            // Moves this tile last among its siblings, which is last within its row once CellRows
            // has parented it.
            this.rectTransform.SetAsLastSibling();
            this.coverImage.gameObject.SetActive(true);
            this.showShadowLight(true, colorIndex, true);
            // With SpecialFirstLetter on and the default -1, the cover keeps its current sprite
            // and the shadows turn white.
            if (colorIndex != -1 && isManual)
            {
                this.coverImage.sprite = GameSprites.Instance.GetFirstLetterSprite(colorIndex).charBottom;
            }


            this.textChar.color = MonoSingleton<GameTween>.Instance.CharacterButtonPressedColor;


            this.onNewAddEffectivePress(isManual);
        }
    }

    public void ShowConnectFrom(CharButton lastCharButton)
    {
        if (GameConst.ShowConnectArrow)
        {
            // The arrow sits halfway between the two tiles and points from the previous tile to
            // this one; for example, previous at (0, 0) and this at (0, 10) gives position (0, 5)
            // and a 90 degree turn about z.
            Vector3 vector = (lastCharButton.transform.position + this.transform.position) / 2f;
            float z = Vector3.SignedAngle(Vector3.right, this.transform.position - lastCharButton.transform.position, Vector3.forward);
            this.connectArrow.gameObject.SetActive(true);
            this.connectArrow.transform.position = vector;
            this.connectArrow.transform.eulerAngles = new Vector3(0f, 0f, z);
        }
    }

    public void HideConnectFrom()
    {
        // Guarded by the same flag, so the arrow is left as it is while arrows are turned off.
        if (GameConst.ShowConnectArrow)
        {
            this.connectArrow.gameObject.SetActive(false);
        }
    }

    public void showShadowLight(bool isShow, int colorIndex, bool withAnimation)
    {
        // Without a colour index, both shadows use white.
        Color targetDark = Color.white;
        Color targetLight = Color.white;
        if (colorIndex != -1)
        {
            targetDark = GameSprites.Instance.GetFirstLetterSprite(colorIndex).colorValueDark;
            targetLight = GameSprites.Instance.GetFirstLetterSprite(colorIndex).colorValueLight;
        }

        // Hiding keeps the RGB and only sets alpha to 0.
        if (!isShow)
        {
            targetDark.a = 0f;
            targetLight.a = 0f;
        }

        // Killing first stops an earlier fade from overwriting this one; the fade lasts 200 ×
        // 0.001 = 0.2 seconds.
        imageShadowDark.DOKill();
        imageShadowLight.DOKill();
        if (withAnimation)
        {
            imageShadowDark.DOColor(targetDark, 200 * 0.001f);
            imageShadowLight.DOColor(targetLight, 200 * 0.001f);
        }
        else
        {
            imageShadowDark.color = targetDark;
            imageShadowLight.color = targetLight;
        }

    }

    public void onNewAddEffectivePress(bool isManual)
    {
        if (isManual)
        {
            this.pullContentLayer(true);
        }
    }

    public void OnCancelPress()
    {
        // Only a Pressed tile is undone; a hinted tile goes back to Hinted and takes the hinted
        // text colour.
        if (this._state == State.Pressed)
        {
            this._state = hinted ? State.Hinted : State.Unpressed;
            this.coverImage.gameObject.SetActive(false);
            this.showShadowLight(false, 0, false);
            this.coverImage.transform.localScale = this._coverScaleOriginal;
            this.HideConnectFrom();
            // Tiles with a colour index keep their coloured cover sprite; others get the normal
            // bottom back.
            if (this._colorIndex == -1)
            {
                this.coverImage.sprite = GameSprites.Instance.charBottomNormal;
            }

            if (this._state == State.Unpressed)
            {
                this.textChar.color = MonoSingleton<GameTween>.Instance.CharacterButtonUnpressedColor;
            }

            if (this._state == State.Hinted)
            {
                this.textChar.color = MonoSingleton<GameTween>.Instance.CharacterButtonHintedColor;
            }

            this.pullContentLayer(false);
        }
    }

    private void pullContentLayer(bool isPressed, bool withAnimation = true)
    {
        // Pressing lifts the content 30 units in 0.2 seconds, and releasing brings it back to the
        // origin in 0.1 seconds. Killing the running move first stops a quick press and release
        // from leaving two moves fighting over the position.
        float time = 0.1f;	// 回到原位的时间

        Vector3 pos = Vector3.zero;
        if (isPressed)
        {
            pos = new Vector3(0f, 30f, 0f);
            time = 0.2f;	// 抬起来的时间
        }

        content.transform.DOKill();
        if (withAnimation)
        {
            content.transform.DOLocalMove(pos, time, false);
        }
        else
        {
            content.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Sets the hinted flag and visuals but not the state; Hinted is entered only when
    /// OnCancelPress undoes a press.
    /// </summary>
    public void OnHinted(int colorIndex = -1)
    {
        this.hinted = true;
        this.hintImage.gameObject.SetActive(true);
        this.textChar.color = MonoSingleton<GameTween>.Instance.CharacterButtonHintedColor;
    }

    public void OnCancelHinted(bool recover_char_color)
    {
        // The text colour goes back to unpressed only when recover_char_color is true, and the
        // state is not changed.
        this.hinted = false;
        this.bottomImage.gameObject.SetActive(true);
        this.hintImage.gameObject.SetActive(false);
        this.HideConnectFrom();
        if (recover_char_color)
        {
            this.textChar.color = MonoSingleton<GameTween>.Instance.CharacterButtonUnpressedColor;
        }
    }

    public void OnMoveTween(Vector3 target_pos, float delay = 0f)
    {
        // Moves over GameTween's fall time and starts at once.
        this.transform.DOLocalMove(target_pos, MonoSingleton<GameTween>.Instance.character_button_fall_time);
    }

    /// <summary>
    /// The trigger goes off first, so the shrinking tile takes no more input; on completion the
    /// tile returns to Free, is marked recyclable and is deactivated.
    /// </summary>
    public void OnEliminateTween()
    {
        this._state = State.EliminateTween;
        this.triggerArea.gameObject.SetActive(false);
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(this.OnEliminateTweenFinish);
    }

    private void OnEliminateTweenFinish()
    {
        this.SetTweenComplete();
        this._state = State.Free;
        this.SetDisableAndRecyclable();
    }

    public void OnShuffleDisappearTween()
    {
        // Shares the EliminateTween state but has no completion callback, so the tile stays
        // non-reusable, shrunk and with its trigger off until Reset runs.
        this._state = State.EliminateTween;
        this.triggerArea.gameObject.SetActive(false);
        transform.DORotate(new Vector3(0, 0, 180), 0.4f);
        transform.DOScale(Vector3.zero, 0.4f);
    }

    public void OnShuffleAppearTween()
    {
        // Starts hidden at -180 degrees and adds 180 degrees locally over 0.4 seconds, ending
        // upright at full scale.
        transform.localScale = Vector3.zero;
        transform.eulerAngles = new Vector3(0, 0, -180);
        transform.DORotate(new Vector3(0, 0, 180), 0.4f, RotateMode.LocalAxisAdd);
        transform.DOScale(Vector3.one, 0.4f);
    }

    /// <summary>
    /// Spins 1800 degrees per second about z for dur seconds, then snaps back upright.
    /// </summary>
    IEnumerator Rotate(float dur)
    {
        float t = Time.time;
        while (Time.time - t < dur)
        {
            transform.Rotate(Vector3.forward, 1800 * Time.deltaTime);
            yield return null;
        }
        transform.rotation = Quaternion.Euler(Vector3.zero);
    }

    public void TweenOnInit(Vector3 frompos, Vector3 targetpos, float delay, bool audio)
    {
        // Kills earlier tweens and jumps to frompos, so the move always starts from the same
        // place; the sound plays when the move completes.
        this.SetTweenComplete();
        transform.localPosition = frompos;
        if (audio)
            this.transform.DOLocalMove(targetpos, MonoSingleton<GameTween>.Instance.character_button_init_dur).SetEase(MonoSingleton<GameTween>.Instance.character_button_init_curve).OnComplete(AudioOnCharButtonInit);
        else
            this.transform.DOLocalMove(targetpos, MonoSingleton<GameTween>.Instance.character_button_init_dur).SetEase(MonoSingleton<GameTween>.Instance.character_button_init_curve);
    }

    /// <summary>
    /// Seven 0.08-second steps rock the content by ±7, ±5.6 and ±2.8 degrees and end at 0, about
    /// 0.56 seconds in all; only the content rotates, so the button's own transform stays put.
    /// </summary>
    public void Shake()
    {
        float t = 0.08f;
        Transform t1 = content.transform;
        Sequence s = DOTween.Sequence();
        s.Append(t1.DOLocalRotate(new Vector3(0, 0, 7), t)).Append(t1.DOLocalRotate(new Vector3(0, 0, -7), t)).
            Append(t1.DOLocalRotate(new Vector3(0, 0, 5.6f), t)).Append(t1.DOLocalRotate(new Vector3(0, 0, -5.6f), t)).
            Append(t1.DOLocalRotate(new Vector3(0, 0, +2.8f), t)).Append(t1.DOLocalRotate(new Vector3(0, 0, -2.8f), t)).
            Append(t1.DOLocalRotate(new Vector3(0, 0, -0), t));
        s.Play();
    }

    private void AudioOnCharButtonInit()
    {
        AudioUtils.PlaySound(Audios.huaci_10.ToString());
    }

    IEnumerator OnLevelLoad()
    {
        yield return true;
    }

    /// <summary>
    /// Makes a first letter's coloured bottom fully transparent so that OnDropDownOver can fade it
    /// in.
    /// </summary>
    public void ReadyForDropDown()
    {
        if (this.IsTheFirstLetter() && GameConst.SpecialFirstLetter)
        {
            this.bottomImage.color = new Color(1, 1, 1, 0);
        }
    }

    IEnumerator OnDropDownOver()
    {
        // Fades the bottom back to white over 0.5 seconds once the level's drop has finished.
        if (this.IsTheFirstLetter() && GameConst.SpecialFirstLetter)
        {
            this.bottomImage.DOColor(Color.white, 0.5f);
        }
        yield return true;
    }

    // ----------------------- MessageEventMgr-----------------------------
    public IList<string> ListNotificationInterests()
    {
        // The two message names that handleNotification handles.
        List<string> tempList = new List<string>();
        tempList.Add("msg_level_on_load");
        tempList.Add("msg_levelinitdropover");
        return tempList;
    }

    public void handleNotification(MessageEvent notification)
    {
        switch (notification.Name)
        {
            case "msg_level_on_load":
                {
                    // Coroutines cannot start on an inactive object, so inactive tiles ignore
                    // these messages.
                    if (this.gameObject.activeInHierarchy)
                    {
                        this.StartCoroutine(this.OnLevelLoad());
                    }
                }
                break;
            case "msg_levelinitdropover":
                {
                    if (this.gameObject.activeInHierarchy)
                    {
                        this.StartCoroutine(this.OnDropDownOver());
                    }
                }
                break;

            default:
                break;
        }
    }

}
