/*
 * Drives a level and experience panel. InitView fills the level text, exp bar, honor icon, reward
 * view and rank view from ManualLogic.Instance and the values passed in, and stores the level and
 * exp for later clicks. Every frame, Update compares the reward info's end time with server time
 * and writes a countdown. OnClickBuyExp adds the stored exp to the current level's TotalExp and
 * passes the sum to a buy-exp box that is created on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using System;
using System.Linq;
using System.Collections.Generic;

public class ManualMainView : MonoBehaviour
{
    [SerializeField]
    private ManualRewardView m_RewardView;
    [SerializeField]
    private ManualRankView m_RankView;
    [SerializeField]
    private Image m_LevelImg;
    [SerializeField]
    private Text m_LevelTxt;
    [SerializeField]
    private Slider m_ExpSlider;
    [SerializeField]
    private Text m_SliderTxt;
    [SerializeField]
    private Image m_HonorImg;
    [SerializeField]
    private Sprite[] m_HonorSprites;
    [SerializeField]
    private GameObject m_BuyExpBox;
    [SerializeField]
    private Text m_MaxLevelTxt;
    [SerializeField]
    private GameObject m_GetBtnEffect;
    [SerializeField]
    private Text m_RuleTxt;

    [SerializeField]
    private Text m_TimeTxt;
    [SerializeField]
    private GameObject m_BuyBtn;

    private float m_Exp;

    private int m_Level;

    private ManualBuyExpBox m_ManualBuyExpBox;

    /// <summary>
    /// On first access this clones m_BuyExpBox and parents it two levels up, so it covers the
    /// grandparent. It zeroes position and sizeDelta so the clone's size matches its anchors. Later
    /// calls return the same instance.
    /// </summary>
    public ManualBuyExpBox ManualBuyExpBox
    {
        get
        {
            if (m_ManualBuyExpBox == null)
            {
                GameObject temp = GameObject.Instantiate(m_BuyExpBox.gameObject);
                temp.transform.SetParent(transform.parent.parent);
                temp.transform.localPosition = Vector3.zero;
                temp.transform.localScale = Vector3.one;
                RectTransform rectTr = temp.GetComponent<RectTransform>();
                rectTr.anchoredPosition3D = Vector3.zero;
                rectTr.sizeDelta = Vector2.zero;
                m_ManualBuyExpBox = temp.GetComponent<ManualBuyExpBox>();
            }
            return m_ManualBuyExpBox;
        }
    }
    void Update()
    {
        if (ManualLogic.Instance.m_RewardInfo != null)
        {
            // EndTime is parsed again on every frame. Once the end time has passed the value is
            // negative, and SetTimeToShow then shows the over text.
            float duetime = (float)(DateTime.Parse(ManualLogic.Instance.m_RewardInfo.EndTime) - ServerTime.Instance.CurServerTime).TotalSeconds;
            SetTimeToShow(duetime, m_TimeTxt);
        }
        else
        {
            m_TimeTxt.text = string.Empty;
        }
    }

    /// <summary>
    /// The branch is chosen by range: up to 0, (0,60], (60,3600], (3600,86400] and above. Each
    /// branch shows two units and drops the smaller ones. For example, 3725 s gives GetHour = 1 and
    /// GetMinute(125) = 2, so it shows 1 hour 2 minutes.
    /// </summary>
    private void SetTimeToShow(float dueTime, Text UIText)
    {
        string str = string.Empty;
        if (dueTime <= 0f)
        {
            str = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + SystemTips.GetTipsContent("All_Over");
        }
        else if (dueTime <= 60f)
        {
            str = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + Math.Ceiling(dueTime) + SystemTips.GetTipsContent("All_Second");
        }
        else if (dueTime <= 3600f && dueTime > 60f)
        {
            float minute = GetMinute(dueTime);
            // The seconds are rounded up. For example, 90.4 s shows 1 minute and ceil(30.4) = 31
            // seconds.
            double second = Math.Ceiling(dueTime % 60.0);
            str = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + minute + SystemTips.GetTipsContent("All_Minute") + second + SystemTips.GetTipsContent("All_Second");
        }
        else if (dueTime <= 86400f && dueTime > 3600f)
        {
            float hour = GetHour(dueTime);
            float minute = GetMinute(dueTime % 3600f);
            str = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + hour + SystemTips.GetTipsContent("All_Hour") + minute + SystemTips.GetTipsContent("All_Minute");
        }
        else if (dueTime > 86400f)
        {
            float day = GetDay(dueTime);
            float hour = GetHour(dueTime % 86400f);
            str = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + day + SystemTips.GetTipsContent("All_Day") + hour + SystemTips.GetTipsContent("All_Hour");
        }
        UIText.text = str;
    }

    /// <summary>
    /// Subtracting the remainder before dividing gives the whole units. For example, 125 becomes
    /// (125 - 5) / 60 = 2.
    /// </summary>
    private float GetMinute(float time)
    {
        return ((time - time % 60) / 60);
    }

    private float GetHour(float time)
    {
        return ((time - time % 3600) / 3600);
    }

    private float GetDay(float time)
    {
        return ((time - time % 86400) / 86400);
    }

    public void InitView(int level, float exp, bool isHonor)
    {
        ManulLevelConf conf = ManualLogic.Instance.GetManualLevelConfByLevel(level);
        m_RuleTxt.text = SystemTips.GetTipsContent("Manual_MainRule");
        // The max level is the ManualLevel of the last dictionary entry in enumeration order.
        // Linq's Last() throws if the dictionary is empty.
        m_MaxLevelTxt.gameObject.SetActive(level == ManualLogic.Instance.m_DicManualLevelConf.Last().Value.ManualLevel);
        m_MaxLevelTxt.text = SystemTips.GetTipsContent("Manual_HasMaxLevel");
        // A non-honor player always gets sprite 0. SetHonorImg can return null if no entry
        // matches.
        m_HonorImg.sprite = isHonor == false ? m_HonorSprites[0] : SetHonorImg();
        m_LevelTxt.text = "<Color=#FFB500>" + SystemTips.GetTipsContent("All_Level") + "</color>" + level;
        if (conf != null)
        {
            // m_Exp and m_Level change only when a config exists for the level, so OnClickBuyExp
            // keeps using the previous values otherwise.
            m_Exp = exp;
            m_Level = level;
            m_GetBtnEffect.SetActive(level <= ManualLogic.Instance.m_DicManualLevelConf.Last().Value.ManualLevel);
            // The bar shows progress within the level. For example, 30 exp of 120 needed gives
            // 0.25.
            m_ExpSlider.value = exp / conf.LevleUpNeedExp;
            m_SliderTxt.text = exp + "/" + conf.LevleUpNeedExp;
        }
        m_RewardView.InitRewardView();
        if (ManualLogic.Instance.m_FriendList != null)
        {
            m_RankView.InitRankUI(ManualLogic.Instance.m_FriendList);
        }
        m_BuyBtn.SetActive(ManualLogic.Instance.m_ActivityStatus);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Walks the icon configs from the highest key down and returns the sprite at the first key
    /// whose ManualLevel has been reached by either the logic level or the player's attribute
    /// level. Each key is used directly as an index into m_HonorSprites.
    /// </summary>
    private Sprite SetHonorImg()
    {
        Sprite sprite = null;
        Dictionary<int, ManulEntranceIconConf> dic_Conf = ManualLogic.Instance.m_DicManualIconConf;
        if (dic_Conf != null)
        {
            IOrderedEnumerable<KeyValuePair<int, ManulEntranceIconConf>> orderlist = from pair in dic_Conf orderby pair.Key descending select pair;
            foreach (KeyValuePair<int, ManulEntranceIconConf> pair in orderlist)
            {
                if (ManualLogic.Instance.m_ManualLevel >= pair.Value.ManualLevel || GamePlayer.MainPlayer.PlayerAttr.AttrData.ManualLevel >= pair.Value.ManualLevel)
                {
                    sprite = m_HonorSprites[pair.Key];
                    break;
                }
            }
        }
        return sprite;
    }

    public void HideUI()
    {
        // HideView is called only while the panel is active.
        if (gameObject.activeSelf)
        {
            m_RewardView.HideView();
        }
        gameObject.SetActive(false);
    }

    public void OnClickBuyExp()
    {
        // The sum is this level's TotalExp plus the exp within it. For example, 500 + 30 gives
        // 530.
        float exp = ManualLogic.Instance.GetManualLevelConfByLevel(m_Level).TotalExp + m_Exp;
        ManualBuyExpBox.RefreshTimes(exp);
    }
}
