/*
 * A reward slot for one points tier. IntiItemElem takes the tier config, whether the reward was
 * claimed and the player's current points. From these it sets the mask text, the two effects, the
 * count and duration text, and starts loading the icon atlas. Update applies the icon once the
 * atlas is ready. Each frame it also raycasts at the slot's screen position, hiding the effects
 * while something else is on top and restoring them when the slot is uncovered. OnGet either sends
 * a claim request or falls through to OnClick, which shows a points-shortfall tip and the item
 * detail.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using StaticData;
using Protocols;

public class ChestItemElement : MonoBehaviour
{
    [SerializeField]
    private Image m_ItemIcon;
    [SerializeField]
    private Text m_ItemCount;
    [SerializeField]
    private Text m_CDTime;
    [SerializeField]
    private Sprite m_DefaultIcon;
    [SerializeField]
    private Image m_Mask;
    [SerializeField]
    private Text m_MaskTxt;
    [SerializeField]
    private Text m_NeedTxt;
    [SerializeField]
    private GameObject m_Effecta;
    [SerializeField]
    private GameObject m_Effectb;
    private Vector3 m_ScreenPosition;
    private AtlasLoader m_AtlasLoader = null;
    private bool m_IconSet = false;
    private string m_IconName;
    private int m_ItemId;
    private int m_ConfId;
    /// <summary>
    /// Reused every frame. Update clears it before each RaycastAll, so no new list is allocated per
    /// frame.
    /// </summary>
    private List<RaycastResult> results = new List<RaycastResult>();
    /// <summary>
    /// Starts as an empty config so Update and OnClick can read it before IntiItemElem has run.
    /// </summary>
    private ManulPointsRewardConf m_Conf = new ManulPointsRewardConf();
    private int m_CurPoint = 0;
    /// <summary>
    /// Bit flags for effects hidden by covering: 1 means m_Effecta was on, 2 means m_Effectb was
    /// on. Reset to 0 whenever the claim state is re-applied.
    /// </summary>
    private int effectIndex = 0;
    public void IntiItemElem(ManulPointsRewardConf conf, bool hasGet, int curPoint)
    {
        m_Conf = conf;
        m_NeedTxt.text = conf.NeedPoints.ToString();
        m_CurPoint = curPoint;
        if(hasGet)
        {
            m_MaskTxt.text = SystemTips.GetTipsContent("All_HaveGet");
        }
        // This check runs after the claimed check, so a slot that is both claimed and short of
        // points shows the "not complete" text.
        if(conf.NeedPoints > curPoint)
        {
            m_MaskTxt.text = SystemTips.GetTipsContent("All_NotComplete");
            
        }
        // Effect a is lit only when the reward is unclaimed and reachable. For example, NeedPoints
        // 100, curPoint 120 and hasGet false turn it on.
        m_Effecta.SetActive((!hasGet) && (!(m_Conf.NeedPoints> m_CurPoint)));
        // Here effect b depends only on RewardType 1, while RefreshStatus also requires the reward
        // to be unclaimed.
        m_Effectb.SetActive(m_Conf.RewardType == 1);
        m_Mask.gameObject.SetActive(hasGet || conf.NeedPoints > curPoint);
        effectIndex = 0;
        m_ConfId = conf.Id;
        string reward;
        // Only RewardType 0 reads an item reward. Other types just show the icon object with its
        // current sprite.
        if (conf.RewardType == 0)
        {
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male)
            {
                reward = conf.MaleReward;
            }
            else
            {
                reward = conf.FemaleReward;
            }
            // A non-null ResourceReward replaces the sex-specific reward.
            if (conf.ResourceReward != null)
            {
                reward = conf.ResourceReward;
            }
            if(reward != null)
            {
                // The reward is comma-separated as item id, count and an optional duration in
                // seconds. For example, "1001,3,3600" gives id 1001, count 3 and, through
                // SetTimeToShow, 60 minutes.
                string[] csvReward = reward.Split(',');
                // m_ItemId is updated only when at least two fields exist. Otherwise it keeps the
                // id from the previous init.
                if(csvReward.Length >= 2)
                {
                    m_ItemId = int.Parse(csvReward[0]);
                }
                string IconPath = string.Empty;
                string ItemRes = string.Empty;
                // Looks up the item table first and falls back to the special item resource table
                // for the icon path, name and icon.
                ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(m_ItemId);
                if (item != null)
                {
                    IconPath = item.IconPath;
                    ItemRes = item.Name;
                    m_IconName = item.Icon;
                }
                else
                {
                    SpecialItemResStaticData specialItemResStatic = GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(m_ItemId);
                    IconPath = specialItemResStatic.IconPath;
                    ItemRes = specialItemResStatic.Res;
                    m_IconName = specialItemResStatic.Icon;
                }
                // Keeps the loaded atlas when the path matches. Otherwise it releases it first, so
                // a slot holds at most one atlas.
                if (m_AtlasLoader != null && m_AtlasLoader.AtlasName != IconPath)
                {
                    m_AtlasLoader.ReleaseAtlas();
                    m_AtlasLoader = null;
                }
                if (m_AtlasLoader == null)
                {
                    m_AtlasLoader = AtlasLoader.LoadAtlas(IconPath);
                }
                // Clearing the flag makes Update assign the new icon once the atlas reports
                // AssetReady.
                m_IconSet = false;
                //  设置数量
                if (int.Parse(csvReward[1]) > 0)
                {
                    m_ItemCount.gameObject.SetActive(true);
                    m_ItemCount.text = csvReward[1];
                }
                else
                {
                    m_ItemCount.gameObject.SetActive(false);
                }
                // For the third field, positive means remaining seconds, 0 shows the expired text
                // and a negative value shows the permanent text.
                if (csvReward.Length > 2)
                {
                    if (int.Parse(csvReward[2]) > 0)
                    {
                        SetTimeToShow(int.Parse(csvReward[2]), m_CDTime);
                    }
                    else if (int.Parse(csvReward[2]) == 0)
                    {
                        m_CDTime.text = SystemTips.GetTipsContent("All_Expire");
                    }
                    else
                    {
                        m_CDTime.text = SystemTips.GetTipsContent("All_Forever");
                    }
                }
            }
        }
        else
        {
            m_ItemIcon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Frees the held atlas. A later IntiItemElem loads a fresh one.
    /// </summary>
    public void ReleaseAtlas()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
    }

    /// <summary>
    /// Each frame, a raycast at this slot's screen position decides if the slot is visible on top.
    /// Covered slots hide their effects and remember which were on in effectIndex, so they can be
    /// restored when uncovered.
    /// </summary>
    void Update()
    {
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            // Runs once per init. A null sprite from GetSprite falls back to m_DefaultIcon inside
            // SetIconSprite.
            SetIconSprite(m_AtlasLoader.GetSprite(m_IconName));
            m_IconSet = true;

        }
        m_ScreenPosition = UIManager.GetUICamera().WorldToScreenPoint(this.transform.position);
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = m_ScreenPosition;
        results.Clear();
        EventSystem.current.RaycastAll(pointerData, results);
        // The slot counts as uncovered only when the topmost hit is this object or its
        // great-grandparent. No hits at all also counts as covered.
        if (results.Count <= 0 || (results.Count > 0 && results[0].gameObject != this.transform.gameObject && results[0].gameObject != this.transform.parent.parent.parent.gameObject))
        {
            if (m_Effecta.gameObject.activeInHierarchy)
            {
                // Remembers that effect a was on before hiding it, so the else branch can turn it
                // back on.
                effectIndex |= 1;
                m_Effecta.gameObject.SetActive(false);
            }
            if (m_Effectb.gameObject.activeInHierarchy)
            {
                effectIndex |= 2;
                m_Effectb.gameObject.SetActive(false);
            }
        }
        else
        {
            // Only effects recorded in effectIndex come back. The bits stay set, so the next
            // covering hides them again.
            if (!m_Effecta.gameObject.activeInHierarchy && (effectIndex & 1) != 0)
            {
                m_Effecta.gameObject.SetActive(true);
            }
            if (!m_Effectb.gameObject.activeInHierarchy && (effectIndex & 2) != 0)
            {
                m_Effectb.gameObject.SetActive(true);
            }
        }

        // For RewardType 1 with the mask shown, effect b is forced on when there are exactly 5
        // hits, or 6 hits when the top one is not named "Masking". This overrides any hiding done
        // earlier in the same frame.
        if (m_Conf.RewardType == 1 && m_Mask.gameObject.activeSelf && results.Count > 4)
        {
            if (results.Count < 6 || (results.Count < 7 && results[0].gameObject.name != "Masking"))
            {
                m_Effectb.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// A null sprite shows m_DefaultIcon. The image is resized with SetNativeSize only when the
    /// sprite actually changes (compared by name for real sprites).
    /// </summary>
    private void SetIconSprite(Sprite sprite)
    {
        if (sprite == null)
        {
            if (m_ItemIcon.sprite != m_DefaultIcon)
            {
                m_ItemIcon.sprite = m_DefaultIcon;
                m_ItemIcon.SetNativeSize();
            }
        }
        else if (m_ItemIcon.sprite == null || m_ItemIcon.sprite.name != sprite.name)
        {
            m_ItemIcon.sprite = sprite;
            m_ItemIcon.SetNativeSize();
        }
        m_ItemIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Re-applies the mask and effects against the m_CurPoint stored by IntiItemElem, because no
    /// new point total is passed in.
    /// </summary>
    public void RefreshStatus(bool hasGet)
    {
        if (hasGet)
        {
            m_MaskTxt.text = SystemTips.GetTipsContent("All_HaveGet");
        }
        if (m_Conf.NeedPoints > m_CurPoint)
        {
            m_MaskTxt.text = SystemTips.GetTipsContent("All_NotComplete");
        }
        m_Mask.gameObject.SetActive(hasGet || m_Conf.NeedPoints > m_CurPoint);
        m_Effecta.SetActive((!hasGet) && (!(m_Conf.NeedPoints > m_CurPoint)));
        m_Effectb.SetActive((!hasGet) && m_Conf.RewardType == 1);
        // Clears the covering record so Update will not restore effects that this state turned
        // off.
        effectIndex = 0;
    }

    public void OnClick()
    {
        // Acts only when points are short. For example, NeedPoints 100 with m_CurPoint 70 pushes
        // the tip with "30".
        if(m_Conf.NeedPoints > m_CurPoint)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Manual_PointsRewardTips",new string[]{(m_Conf.NeedPoints - m_CurPoint).ToString()}), false);
            var interValue = new ItemDetailViewModel()
            {
                ItemId = m_ItemId,
                CanBuy = false,
                ShowModel = true,
            };
            // The detail view is opened under the nearest Canvas ancestor found by GetUiCanvas.
            CommonUI.Instance.ItemDetailView.ShowUI(GetUiCanvas(), interValue, true);
        }
    }

    /// <summary>
    /// Walks up from the parent, so a Canvas on this object itself is skipped. Returns null when no
    /// ancestor has a Canvas.
    /// </summary>
    Transform GetUiCanvas()
    {
        var parent = this.transform.parent;
        while (true)
        {
            if (parent == null || parent.GetComponent<Canvas>() != null)
            {
                return parent;
            }
            parent = parent.parent;
        }
    }

    public void OnGet()
    {
        // An active mask means the reward is claimed or not yet reached. In that case OnClick
        // runs, which only reacts to the not-reached case.
        if (m_Mask.gameObject.activeSelf)
        {
            OnClick();
        }
        else
        {
            // Sends the claim request with the config id and waits on the matching response id.
            GetPointsRewardReq Req = new GetPointsRewardReq();
            Req.id = m_ConfId;
            ClientNet.SendMessage(Req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GET_POINTS_REWARD_RSP);
        }
    }

    /// <summary>
    /// Picks the largest unit. Up to 60 shows seconds. Up to 3600 shows whole minutes only, so 150
    /// gives 2. Up to 86400 shows hours plus minutes. Above that it shows days plus hours, leaving
    /// hours out when zero. For example, 90000 gives 1 day and 1 hour.
    /// </summary>
    private void SetTimeToShow(int time, Text UIText)
    {
        if (time <= 60)
            UIText.text = time + SystemTips.GetTipsContent("All_Second");
        else if (time <= 3600 && time > 60)
        {
            var minute = GetMinute(time);
            UIText.text = minute + SystemTips.GetTipsContent("All_Minute");
        }
        else if (time <= 86400 && time > 3600)
        {
            var hour = GetHour(time);
            var minute = GetMinute(time % 3600);
            UIText.text = hour + SystemTips.GetTipsContent("All_Hour") + minute + SystemTips.GetTipsContent("All_Minute");
        }
        else if (time > 86400)
        {
            var day = GetDay(time);
            var hour = GetHour(time % 86400);
            if (hour == 0)
            {
                UIText.text = day + SystemTips.GetTipsContent("All_Day");
            }
            else
            {
                UIText.text = day + SystemTips.GetTipsContent("All_Day") + hour + SystemTips.GetTipsContent("All_Hour");
            }
        }
    }

    private int GetMinute(int time)
    {
        // Removing the remainder first makes this whole minutes. For example, 150 becomes 120 / 60
        // = 2.
        return (time - time % 60) / 60;
    }
    private int GetHour(int time)
    {
        return (time - time % 3600) / 3600;
    }
    private int GetDay(int time)
    {
        return (time - time % 86400) / 86400;
    }
}
