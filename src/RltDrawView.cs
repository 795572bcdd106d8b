/*
 * Runs the roulette draw screen: ShowView lays out sixteen reward slots on a rectangular ring,
 * starts a per-second refresh countdown and shows the lucky gauge and item count. A draw button
 * checks the held count of m_RltItemId, starts an animation coroutine and sends the request at
 * once. OnGetDrawRsp stores the rewards and slots and raises m_RecvDrawRsp, the flag each
 * animation loop waits for before it may stop. A single draw spins one highlight frame onto the
 * first rewarded slot, and a ten-draw flashes cloned frames over alternate slots. Both then clear
 * IsDrawing, refresh the RouletteControl and open the lazily built reward box.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;
using StaticData;
using System.Text;

public class RltDrawView : MonoBehaviour
{
    #region UI Components
    [SerializeField]
    public Button m_DrawOneBtn;

    [SerializeField]
    public Button m_DrawTenBtn;

    [SerializeField]
    private Button m_ExchangeBtn;

    [SerializeField]
    private GameObject m_SelectedFrame;

    [SerializeField]
    private Image m_LuckyAmountImg;

    [SerializeField]
    private Text m_LuckyAmountText;

    [SerializeField]
    private Text m_RefreshTimeText;

    [SerializeField]
    private Text m_CoinText;

    [SerializeField]
    private GameObject m_RewardItemPreb;

    [SerializeField]
    private GameObject m_RewardItemParent;

    [SerializeField]
    private RltLights m_Lights;

    [SerializeField]
    private GameObject m_ResultView;

    [SerializeField]
    private Button m_CloseBtn;

    [SerializeField]
    private Text m_Tip;
    #endregion

    #region field
    /// <summary>
    /// Set by OnGetDrawRsp only for a successful response that matches m_DrawType, and cleared at
    /// each draw click. The animation loops keep spinning while it is false.
    /// </summary>
    private bool m_RecvDrawRsp;
    /// <summary>
    /// 1 or 10, the draw in flight; a response whose drawType differs is not stored.
    /// </summary>
    private int m_DrawType;

    /// <summary>
    /// Slot the single-draw frame last rested on; the next single draw starts its spin from this
    /// slot. ShowView clears it only when the view was hidden.
    /// </summary>
    private RltRewardItem m_CurItem;

    /// <summary>
    /// Taken from ShowView and sent back unchanged in every draw request.
    /// </summary>
    private int m_Version;

    /// <summary>
    /// Filled together with m_RewardSlots from one response, and only when both have the same
    /// length, so entry i of m_RewardSlots is the 1-based slot of reward i.
    /// </summary>
    private readonly List<ItemAddInfo> m_RewardList = new List<ItemAddInfo>();

    private readonly List<int> m_RewardSlots = new List<int>();


    private int m_LeftRefreshSec;

    /// <summary>
    /// One entry per ring slot; entry i shows the reward under dictionary key i + 1 and is created
    /// once and reused by later ShowView calls.
    /// </summary>
    private readonly RltRewardItem[] m_ItemList = new RltRewardItem[16];

    /// <summary>
    /// Clones of m_SelectedFrame used only by the ten-draw; destroyed when the ten-draw ends, on a
    /// draw error, before new clones are made and when the view is disabled.
    /// </summary>
    private GameObject[] m_TenDrawFrames;
    private bool m_IsDrawing;

    /// <summary>
    /// Lucky points from the last ShowView; at 100 or more a single draw leaves Normal slots out of
    /// its spin.
    /// </summary>
    private float m_LuckyPoints;

    private RouletteControl m_RouletteCtrl;

    /// <summary>
    /// Id of the item whose held count must cover the draw count; also used for the count text
    /// refresh and the not-enough message.
    /// </summary>
    private int m_RltItemId; 
    #endregion

    #region property
    /// <summary>
    /// Get RewardBox instance. Instantiate RewardBox when get value first time.
    /// </summary>
    private IndianaRewardBox GetRewardBox
    {
        // Built on first read from the m_ResultView prefab, placed under this view's parent and
        // reset to zero position, unit scale and zero size delta; later reads return the same
        // instance.
        get
        {
            if (m_GetRewardBox == null)
            {
                GameObject go = Instantiate(m_ResultView);
                go.transform.SetParent(transform.parent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                RectTransform rt = go.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;

                m_GetRewardBox = go.GetComponent<IndianaRewardBox>();
            }

            return m_GetRewardBox;
        }
    }

    private IndianaRewardBox m_GetRewardBox;
    /// <summary>
    /// Setting it makes the four buttons interactable only when not drawing and starts or stops the
    /// light animation, so no second draw can be started while one is animating.
    /// </summary>
    public bool IsDrawing
    {
        get
        {
            return m_IsDrawing;
        }

        set
        {
            m_IsDrawing = value;
            m_DrawOneBtn.interactable = !value;
            m_DrawTenBtn.interactable = !value;
            m_ExchangeBtn.interactable = !value;
            m_CloseBtn.interactable = !value;

            if (value)
            {
                m_Lights.StartAnim();
            }
            else
            {
                m_Lights.StopAnim();
            }
        }
    }
    #endregion

    #region public method

    /// <summary>
    /// Show drawview
    /// </summary>
    /// <param name="version">version</param>
    /// <param name="leftRefreshSeconds">time to refresh items</param>
    /// <param name="luckyPoints">lucky points</param>
    /// <param name="coinCount">count of coin player have</param>
    /// <param name="itemDict">items to draw</param>
    public void ShowView(int version, int leftRefreshSeconds, float luckyPoints, int coinCount, Dictionary<int, ItemAddInfo> itemDict, int itemId, RouletteControl ctrl)
    {
        // Draw state is reset only when the view was hidden, so calling ShowView again while it is
        // open refreshes numbers and slots without resetting a running draw.
        if (!IsViewVisible())
        {
            m_SelectedFrame.SetActive(false);
            m_RecvDrawRsp = false;
            m_CurItem = null;
            m_Lights.InitLights();

            IsDrawing = false;
            m_RewardList.Clear();
            m_RewardSlots.Clear();
        }

        m_RouletteCtrl = ctrl;
        m_Version = version;
        m_RltItemId = itemId;
        m_LeftRefreshSec = leftRefreshSeconds;
        // Cancelling first keeps repeated ShowView calls from stacking countdowns; the first tick
        // has no delay and already subtracts one second.
        CancelInvoke("CountDown");
        InvokeRepeating("CountDown", 0f, 1f);

        m_LuckyPoints = luckyPoints;
        ChangeLuckyAmount(luckyPoints);

        m_CoinText.text = coinCount.ToString();

        m_Tip.text = SystemTips.GetTipsContent("Roulette_DrawTip");

        // Exactly sixteen rewards keyed 1 to 16 are expected; anything else logs an error and
        // disables both draw buttons, leaving the existing slots as they were.
        if (itemDict == null || itemDict.Count != m_ItemList.Length)
        {
            GlobalFunc.LogError("Rewards " + (itemDict != null ? "count not valid ! " : "is null ! "));
            m_DrawOneBtn.interactable = false;
            m_DrawTenBtn.interactable = false;
        }
        else
        {
            // While a draw animates, IsDrawing has already disabled the buttons and they must stay
            // that way until it ends.
            if (!IsDrawing)
            {
                m_DrawOneBtn.interactable = true;
                m_DrawTenBtn.interactable = true;
            }

            for (int i = 0; i < m_ItemList.Length; i++)
            {
                RltRewardItem item = m_ItemList[i];
                if (item == null)
                {
                    GameObject go = Instantiate(m_RewardItemPreb);
                    go.transform.SetParent(m_RewardItemParent.transform);
                    go.transform.localScale = Vector3.one;
                    item = go.GetComponent<RltRewardItem>();
                    m_ItemList[i] = item;
                }

                item.name = "RewardItem" + i;
                // Dictionary keys, positions and reward types are 1-based; the array and the index
                // passed to InitItem are 0-based.
                item.GetComponent<RectTransform>().anchoredPosition3D = CalRewardItemPos(i + 1);
                item.InitItem(itemDict[i + 1], GetRewardTypeByIndex(i + 1), i);
            }
        }

        SetViewVisible(true);
    }

    public void OnDrawOneBtnClick()
    {
        if (CheckRltItemCount(1))
        {
            // Clearing the flag first means a flag still true from the previous draw cannot end
            // this spin at once.
            m_RecvDrawRsp = false;
            StopAllCoroutines();
            // The coroutine starts before the request goes out, so the highlight spins while the
            // reply is pending; StopAllCoroutines ends any earlier animation on this view.
            StartCoroutine(DrawOneAnim());
            m_DrawType = 1;
            SendDrawReq(m_DrawType);
        }
    }

    /// <summary>
    /// Same order as the single draw, with draw type 10 and the multi-frame animation.
    /// </summary>
    public void OnDrawTenBtnClick()
    {
        if (CheckRltItemCount(10))
        {
            m_RecvDrawRsp = false;
            StopAllCoroutines();
            StartCoroutine(DrawTenAnim());
            m_DrawType = 10;
            SendDrawReq(m_DrawType);
        }
    }

    /// <summary>
    /// On success, rewards are stored only if drawType matches and both lists are present with
    /// equal counts; otherwise the response is ignored and m_RecvDrawRsp stays false.
    /// </summary>
    public void OnGetDrawRsp(PlayerActivityRouletteDrawRsp rsp)
    {
        if (rsp.errCode == Error.ErrorID.NONE)
        {
            if (rsp.drawType == m_DrawType && rsp.rewards != null && rsp.reward_slots != null && rsp.rewards.Count == rsp.reward_slots.Count)
            {
                m_RecvDrawRsp = true;
                m_RewardList.Clear();
                m_RewardList.AddRange(rsp.rewards);
                m_RewardSlots.Clear();
                m_RewardSlots.AddRange(rsp.reward_slots);
            }
        }
        else
        {
            // On any error the draw is abandoned: buttons and lights are restored, the animation
            // stops, an error message is shown and the ten-draw clones are removed.
            IsDrawing = false;
            StopAllCoroutines();

            if (rsp.errCode == Error.ErrorID.ItemNotEnough)
            {
                // For ItemNotEnough the message is filled with the item's name; if its config is
                // missing no message is shown.
                var configData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_RltItemId);
                if (configData != null)
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(Error.ErrorID.ItemNotEnough.ToString(), new string[]{configData.Name}),
    string.Empty, null, false), null, false);
                }
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errCode.ToString()), string.Empty, null, false), null, false);                
            }

            if (m_TenDrawFrames != null)
            {
                for (int i = 0; i < m_TenDrawFrames.Length; i++)
                {
                    Destroy(m_TenDrawFrames[i]);
                }
            }
        }
    }

    public void RefreshRltItemCount()
    {
        // Reads the bag count of m_RltItemId, whereas ShowView shows the coinCount it was given.
        m_CoinText.text = ItemBagLogic.Instance.GetItemCount(m_RltItemId).ToString();
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    } 
    #endregion

    #region private method
    /// <summary>
    /// Play animation for draw one times
    /// </summary>
    IEnumerator DrawOneAnim()
    {
        //draw anim
        IsDrawing = true;
        // Spin candidates: Special always, Vip1 only for VIP players, Vip3 only for VIP level 3 or
        // more, Normal only while lucky points are below 100. The four Special slots keep the list
        // from being empty.
        List<RltRewardItem> itemList = new List<RltRewardItem>();
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            switch (GetRewardTypeByIndex(i + 1))
            {
                case ERltRewardType.Vip1:
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
                    {
                        itemList.Add(m_ItemList[i]);
                    }
                    break;
                case ERltRewardType.Vip3:
                    if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip && GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel >= 3)
                    {
                        itemList.Add(m_ItemList[i]);
                    }
                    break;
                case ERltRewardType.Special:
                    itemList.Add(m_ItemList[i]);
                    break;
                default:
                    if (m_LuckyPoints < 100)
                    {
                        itemList.Add(m_ItemList[i]);
                    }
                    break;
            }
        }

        // Yielding on the nested coroutines runs them in sequence: step 1 spins until the reply is
        // in, then step 2 lands the frame.
        yield return StartCoroutine(DrawOneAnimStep1(0.05f, 0.5f, itemList));
        yield return StartCoroutine(DrawOneAnimStep2(0.05f, 0.5f, itemList));

        IsDrawing = false;
        if (m_RouletteCtrl != null)
        {
            m_RouletteCtrl.RefreshView();
        }

        ShowResultView();
    }

    /// <summary>
    /// First phase: run the selected frame until the draw response arrives
    /// </summary>
    IEnumerator DrawOneAnimStep1(float minTime, float maxTime, List<RltRewardItem> itemList)
    {
        // The spin runs for a random 1 to 2 s of waits and speeds up: each step waits 0.1 s less,
        // going 0.4, 0.3, 0.2, 0.1, then staying at the 0.05 s floor.
        RectTransform selectedTran = m_SelectedFrame.GetComponent<RectTransform>();
        float animTime = UnityEngine.Random.Range(1f, 2f);
        float curTime = maxTime;
        int index = 0;
        // Resumes from the slot where the previous single draw stopped if it is still a candidate;
        // otherwise starts at the first candidate.
        if (m_CurItem != null)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].Index == m_CurItem.Index)
                {
                    index = i;
                }
            }
        }

        while (true)
        {
            //select frame
            m_SelectedFrame.SetActive(true);
            m_SelectedFrame.transform.SetAsLastSibling();
            m_CurItem = itemList[index % itemList.Count];
            selectedTran.anchoredPosition3D = m_CurItem.GetComponent<RectTransform>().anchoredPosition3D;
            curTime = Mathf.Max(curTime - 0.1f, minTime);
            animTime -= curTime;
            index++;

            yield return new WaitForSeconds(curTime);

            // Both conditions are needed: a quick reply still gets the full spin, and the spin
            // never stops before the reward is known.
            if (animTime <= 0f && m_RecvDrawRsp)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Second phase: slow down and stop at the rewarded item
    /// </summary>
    IEnumerator DrawOneAnimStep2(float minTime, float maxTime, List<RltRewardItem> itemList)
    {
        // Does nothing if no frame position or no reward slot is known, leaving the frame where
        // step 1 stopped.
        if (m_CurItem != null)
        {
            int index = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].Index == m_CurItem.Index)
                {
                    index = i;
                }
            }
            RectTransform selectedTran = m_SelectedFrame.GetComponent<RectTransform>();
            if (m_RewardSlots.Count != 0)
            {
                int targetIndex = 0;
                for (int i = 0; i < itemList.Count; i++)
                {
                    // Response slots are 1-based, as GetRewardTypeByIndex uses them, so one is
                    // subtracted before matching an item's Index. Only the first slot is targeted;
                    // if no candidate matches, the target stays at position 0.
                    if (m_RewardSlots[0] - 1 == itemList[i].Index)
                    {
                        targetIndex = i;
                    }
                }

                // distance, 4 to 7 and at most one less than the candidate count, is how many
                // final steps slow down; if the target is closer than that, oneMoreTurn sends the
                // frame one extra lap at full speed first.
                int distance = UnityEngine.Random.Range(4, 8);
                distance = Mathf.Min(itemList.Count - 1, distance);
                bool oneMoreTurn = GetDistanceOfIndexes(targetIndex, index) < distance;

                // Slowdown added per step; e.g. distance 5 gives (0.5 - 0.05) / 5 = 0.09 s.
                float deltaTime = (maxTime - minTime) / distance;

                float curTime = minTime;
                while (true)
                {
                    m_CurItem = itemList[index % itemList.Count];
                    selectedTran.anchoredPosition3D = m_CurItem.GetComponent<RectTransform>().anchoredPosition3D;

                    // On the first arrival with oneMoreTurn set, the flag is cleared and the frame
                    // passes on; on the next arrival it waits one last step and stops there.
                    if (index % itemList.Count == targetIndex)
                    {
                        if (oneMoreTurn)
                        {
                            oneMoreTurn = false;
                        }
                        else
                        {
                            yield return new WaitForSeconds(curTime);
                            break;
                        }
                    }

                    if (oneMoreTurn)
                    {
                        curTime = minTime;
                    }
                    else
                    {
                        // E.g. distance 5, target at position 10: positions before 5 wait 0.05 s,
                        // positions 5 to 9 wait 0.14, 0.23, 0.32, 0.41 and 0.5 s, then the frame
                        // rests 0.5 s on 10.
                        curTime = GetDistanceOfIndexes(targetIndex, index % itemList.Count) > distance ? minTime : Mathf.Min(curTime + deltaTime, maxTime);
                    }
                    index++;

                    yield return new WaitForSeconds(curTime);
                }
            }
        }
    }

    /// <summary>
    /// Play animation for draw ten times
    /// </summary>
    IEnumerator DrawTenAnim()
    {
            //anim for draw
            IsDrawing = true;

            // Candidates match the single draw except that Normal slots are always included, so
            // the list holds 12, 14 or 16 items by VIP status, always an even count.
            m_SelectedFrame.gameObject.SetActive(false);

            float animTime = UnityEngine.Random.Range(1f, 2f);
            List<RltRewardItem> itemList = new List<RltRewardItem>();
            for (int i = 0; i < m_ItemList.Length; i++)
            {
                switch (GetRewardTypeByIndex(i + 1))
                {
                    case ERltRewardType.Vip1:
                        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
                        {
                            itemList.Add(m_ItemList[i]);
                        }
                        break;
                    case ERltRewardType.Vip3:
                        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip && GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel >= 3)
                        {
                            itemList.Add(m_ItemList[i]);
                        }
                        break;
                    case ERltRewardType.Special:
                        itemList.Add(m_ItemList[i]);
                        break;
                    default:
                        itemList.Add(m_ItemList[i]);
                        break;
                }
            }

            if (m_TenDrawFrames != null)
            {
                for (int i = 0; i < m_TenDrawFrames.Length; i++)
                {
                    Destroy(m_TenDrawFrames[i]);
                }
            }

            // One clone per pair of candidates, parked at a far local position until the first
            // tick moves it.
            m_TenDrawFrames = new GameObject[itemList.Count / 2];
            for (int i = 0; i < itemList.Count / 2; i++)
            {
                GameObject frame = Instantiate(m_SelectedFrame);
                frame.transform.SetParent(m_SelectedFrame.transform.parent);
                frame.transform.localScale = Vector3.one;
                frame.transform.localPosition = new Vector3(10000f, 10000f, 10000f);
                frame.SetActive(true);
                m_TenDrawFrames[i] = frame;
            }

            bool isOdd = false;
            // Every 0.1 s the clones jump between the even and the odd candidate positions, clone
            // i / 2 covering position i; the even count keeps i / 2 inside the array. The loop
            // ends after 1 to 2 s once the reply is in.
            while (true)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    if (isOdd && i % 2 != 0)
                    {
                        m_TenDrawFrames[i / 2].GetComponent<RectTransform>().anchoredPosition3D = itemList[i].GetComponent<RectTransform>().anchoredPosition3D;
                    }
                    else if (!isOdd && i % 2 == 0)
                    {
                        m_TenDrawFrames[i / 2].GetComponent<RectTransform>().anchoredPosition3D = itemList[i].GetComponent<RectTransform>().anchoredPosition3D;
                    }
                }
                isOdd = !isOdd;

                animTime -= 0.1f;

                yield return new WaitForSeconds(0.1f);

                if (animTime <= 0f && m_RecvDrawRsp)
                {
                    break;
                }
            }

            // There is no landing step here: after the clones are removed, the same ending as the
            // single draw runs.
            if (m_TenDrawFrames != null)
            {
                for (int i = 0; i < m_TenDrawFrames.Length; i++)
                {
                    Destroy(m_TenDrawFrames[i]);
                }
            }

            IsDrawing = false;
            if (m_RouletteCtrl != null)
            {
                m_RouletteCtrl.RefreshView();
            }
            ShowResultView();
    }

    /// <summary>
    /// Send draw req(1 or 10 times)
    /// </summary>
    /// <param name="drawType"></param>
    void SendDrawReq(int drawType)
    {
        // The activity id is looked up for the Roulette activity type on each send; the version
        // from ShowView goes with the draw type.
        PlayerActivityRouletteDrawReq req = new PlayerActivityRouletteDrawReq();
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.Roulette);
        req.drawType = drawType;
        req.version = m_Version;
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// Show result view after draw
    /// </summary>
    void ShowResultView()
    {
        // Turns each 1-based reward slot into its reward type; the list lines up one to one with
        // m_RewardList because both were stored only with equal counts.
        List<ERltRewardType> rewardTypes = new List<ERltRewardType>();
        for (int i = 0; i < m_RewardSlots.Count; i++)
        {
            rewardTypes.Add(GetRewardTypeByIndex(m_RewardSlots[i]));
        }
        GetRewardBox.ShowView(rewardTypes, m_RewardList);
    }

    /// <summary>
    /// Get index type
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    ERltRewardType GetRewardTypeByIndex(int index)
    {
        // Maps a 1-based slot to its type: 6 and 14 Vip1, 3 and 11 Vip3, 4, 8, 13 and 16 Special,
        // every other value Normal.
        ERltRewardType rltType = ERltRewardType.Normal;
        if (index == 6 || index == 14)
        {
            rltType = ERltRewardType.Vip1;
        }
        else if (index == 3 || index == 11)
        {
            rltType = ERltRewardType.Vip3;
        }
        else if (index == 4 || index == 8 || index == 13 || index == 16)
        {
            rltType = ERltRewardType.Special;
        }

        return rltType;
    }

    /// <summary>
    /// calculate dinstance between tow indexes
    /// </summary>
    /// <param name="index1"> item index </param>
    /// <param name="index2"> item index </param>
    /// <returns></returns>
    int GetDistanceOfIndexes(int index1, int index2)
    {
        // Forward steps from index2 to index1, wrapping at the 16-slot array length: e.g. index1 2
        // and index2 10 give 16 + 2 - 10 = 8; equal indexes give 0.
        int distance = index1 - index2 >= 0 ? index1 - index2 : m_ItemList.Length + index1 - index2;

        return distance;
    }

    /// <summary>
    /// Refresh lucky amount
    /// </summary>
    /// <param name="amount">amount</param>
    void ChangeLuckyAmount(float amount)
    {
        // The cast truncates, so 99.9 stays below the threshold. At 100 or more the gauge's parent
        // pulses without end and the value is clamped to 100; below it, that pulse component is
        // removed.
        if ((int)amount >= 100)
        {
            TweenScale.Tween(m_LuckyAmountText.transform.parent.gameObject, new Vector3(1.15f, 1.15f, 1.15f), EaseType.Linear, LoopType.Pingpong, 0.25f); 
            amount = 100;
        }
        else
        {
            Destroy(m_LuckyAmountText.transform.parent.GetComponent<TweenScale>());
        }

        m_LuckyAmountImg.fillAmount = amount / 100f;
        m_LuckyAmountText.transform.localScale = Vector3.one;

        // Float formatting shows 37.5 as "37.5%". The pop runs only when the text changes, and its
        // callback resets the scale and removes the tween on its second call.
        string text = amount + "%";
        if (text != m_LuckyAmountText.text)
        {
            m_LuckyAmountText.text = text;
            int times = 0;
            TweenScale.Tween(m_LuckyAmountText.gameObject, new Vector3(1.5f, 1.5f, 1.5f), EaseType.Linear, LoopType.Pingpong, 0.3f, () =>
            {
                times++;
                if (times == 2)
                {
                    m_LuckyAmountText.transform.localScale = Vector3.one;
                    Destroy(m_LuckyAmountText.GetComponent<TweenScale>());
                }
            }
            );
        }
    }

    /// <summary>
    /// Time count down
    /// </summary>
    void CountDown()
    {
        // Clamped at 0, so after reaching zero the text keeps showing 00:00:00.
        m_LeftRefreshSec = Mathf.Max(0, m_LeftRefreshSec - 1);
        m_RefreshTimeText.text = FormatTime(m_LeftRefreshSec);
    }

    /// <summary>
    /// Format time to "xx:xx:xx"
    /// </summary>
    /// <param name="seconds">left seconds</param>
    /// <returns></returns>
    string FormatTime(int seconds)
    {
        // E.g. 3725 s gives "01:02:05". Hours are not wrapped at 24, so 90000 s reads "25:00:00".
        if (seconds < 0)
        {
            seconds = 0;
        }
        int sec = seconds % 60;
        int mi = (seconds / 60);
        int hr = mi / 60;
        mi = mi % 60;

        return (new StringBuilder()).Append(hr.ToString("D2")).Append(":").Append(mi.ToString("D2")).Append(":").Append(sec.ToString("D2")).ToString();
    }

    /// <summary>
    /// Count positons for each rlt items
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    Vector3 CalRewardItemPos(int index)
    {
        // Places slots clockwise on a rectangle with corners at (±225, ±136): 1 to 3 along the
        // bottom leftwards from x -45, 4 and 5 up the left side, 6 to 11 across the top, 12 and 13
        // down the right, 14 to 16 back along the bottom to x 45. E.g. slot 2 sits at (-135,
        // -136), slot 15 at (135, -136); other indexes give zero.
        if (index >= 1 && index <= 3)
        {
            return new Vector3(-45 - 90 * (index - 1), -136, 0);
        }
        else if (index >= 14 && index <= 16)
        {
            return new Vector3(45 + 90 * (16 - index), -136, 0);
        }
        else if (index >= 4 && index <= 5)
        {
            return new Vector3(-225, -46 + 92 * (index - 4), 0);
        }
        else if (index >= 6 && index <= 11)
        {
            return new Vector3(-225 + 90 * (index - 6), 136, 0);
        }
        else if (index >= 12 && index <= 13)
        {
            return new Vector3(225, 46 - 92 * (index - 12), 0);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Clones are removed whenever the view is disabled, whether or not a ten-draw was running.
    /// </summary>
    void OnDisable()
    {
        if (m_TenDrawFrames != null)
        {
            for (int i = 0; i < m_TenDrawFrames.Length; i++)
            {
                Destroy(m_TenDrawFrames[i]);
            }
        }
    }

    /// <summary>
    /// ShowView uses this to decide whether draw state is reset.
    /// </summary>
    bool IsViewVisible()
    {
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Returns false with no message if the item config is missing; otherwise compares the held
    /// count with the draw count and, when short, offers a quick-buy dialog.
    /// </summary>
    bool CheckRltItemCount(int count)
    {
        bool isEnough = false;
        var configData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_RltItemId);
        if (configData != null)
        {
            isEnough = ItemBagLogic.Instance.GetItemCount((EItemType)configData.Type, configData.Id) >= count;
            if (!isEnough)
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", new string[]{configData.Name}),
                string.Empty, null, false), SystemTips.GetTipsContent("Item_BuyNowTip"), () =>
                 {
                     ShoppingCartLogic.Instance.OnQuickBuyItem(configData.Id);
                 }, string.Empty, null, false);
            }
        }

        return isEnough;
    }

    #endregion
}
