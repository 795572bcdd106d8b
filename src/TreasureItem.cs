/*
 * Renders one lucky-treasure entry: its prize, the progress of codes sold, the turn number, the
 * player's own code count, buttons by completion state and a scrolling ticker of purchase notices.
 * Init resolves the entry's config from ActivityLogic, parses the prize string for the player's
 * sex and stores the prize id. RefreshItem repeats the progress and state parts with a new server
 * item and relies on that stored id. Buying is forwarded to the owning LuckTreasureControl, result
 * queries go straight to the server, and ShowMsg builds ticker lines from notices that
 * ActivityLogic stores per entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class TreasureItem : MonoBehaviour
{
    [SerializeField]
    private CommonItemBrief m_Item;
    [SerializeField]
    private Slider m_ScheduleSlider;
    [SerializeField]
    private Text m_ScheduleTxt;
    [SerializeField]
    private Text m_MyCodeCount;
    [SerializeField]
    private GameObject m_LookBtn;
    [SerializeField]
    private Button m_GoBtn;
    [SerializeField]
    private GameObject m_UnCompletedLookBtn;
    [SerializeField]
    private Text m_NameTxt;
    [SerializeField]
    private GameObject m_HandleObj;
    [SerializeField]
    private GameObject m_SelectLight;
    [SerializeField]
    private Text m_TurnTxt;
    [SerializeField]
    private GameObject m_MsgObj;
    [SerializeField]
    private Text m_MsgTxt;
    [SerializeField]
    private MeshRenderer m_Mesh;
    [SerializeField]
    private GameObject m_EndImg;
    /// <summary>
    /// Last server item passed to Init or RefreshItem; ShowMsg reads its state.
    /// </summary>
    private IndianaItem m_ItemData = new IndianaItem();
    /// <summary>
    /// Optional owner; without one, the buy button only clears the highlight.
    /// </summary>
    private LuckTreasureControl m_LuckTreasureCtrl;
    /// <summary>
    /// Set to entryId only when its config is found; used for buying, result queries and ticker
    /// lookups.
    /// </summary>
    private int m_ItemId;
    /// <summary>
    /// Prize item id parsed in InitItemInfo; RefreshItem uses it without parsing the config again.
    /// </summary>
    private int m_GoodId;
    private int m_CurTurn;
    private EIndianaType m_Type;
    private DateTime m_ShowTime;
    private IndianaCodeBuyNtf m_ShowMsg = new IndianaCodeBuyNtf();

    /// <summary>
    /// The progress effect mesh's object is what gets highlighted for this entry.
    /// </summary>
    public GameObject AttachHighlight()
    {
        return this.m_Mesh.gameObject;
    }

    public int GetIndinaId()
    {
        return this.m_ItemId;
    }

    public EIndianaType GetIndianaType()
    {
        return this.m_Type;
    }

    public void Init(IndianaItem item, LuckTreasureControl ctrl = null)
    {
        this.m_ItemData = item;
        this.m_LuckTreasureCtrl = ctrl;
        this.m_CurTurn = item.turn;
        // If no config matches entryId, the prize, id and type keep their previous values.
        IndianaItemEntry luckTreasureConfsById = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(item.entryId);
        if (luckTreasureConfsById != null)
        {
            this.m_ItemId = item.entryId;
            // Boys get the male prize string, everyone else the female one.
            this.InitItemInfo(!GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy() ? luckTreasureConfsById.FemaleItem : luckTreasureConfsById.MaleItem);
            this.m_Type = (EIndianaType) luckTreasureConfsById.Type;
        }
        ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(this.m_GoodId);
        if (itemData != null)
        {
            this.m_NameTxt.text = itemData.Name;
            // Disabling the Slider component stops user input, while code still sets its value.
            this.m_ScheduleSlider.GetComponent<Slider>().enabled = false;
            // Progress is count over the config's code total, e.g. 30 of 100 codes gives 0.3 on
            // the slider and "30/100" as text.
            this.m_ScheduleSlider.value = item.count/((float) luckTreasureConfsById.CodeNum);
            this.m_ScheduleTxt.text = item.count + "/" + luckTreasureConfsById.CodeNum;
            float percent = item.count/((float) luckTreasureConfsById.CodeNum);
            // The effect width is scaled by 1.35, so progress 0.3 becomes an x scale of 0.405.
            this.SetEffectPercent(percent*1.35f);
            this.m_TurnTxt.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_TurnNum, new string[] { item.turn.ToString(), luckTreasureConfsById.TurnNum.ToString() });
            // The handle is hidden while no code has been sold.
            if (item.count == 0)
            {
                this.m_HandleObj.SetActive(false);
            }
            else
            {
                this.m_HandleObj.SetActive(true);
            }
        }
        // The highlight is cleared, and the Go button is enabled only while the Indiana activity
        // is open.
        this.OnSelected(false);
        this.RefreshBtnStatus();
        this.m_MyCodeCount.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_MyCodeCount, new string[] { item.myCodeNum.ToString() });
        // Completed entries show the result button and end image; not-completed ones show Go, the
        // pending look button and the progress effect; any other state hides all of them.
        this.m_LookBtn.SetActive(item.state == EIndianaState.Completed);
        this.m_GoBtn.gameObject.SetActive(item.state == EIndianaState.NotCompleted);
        this.m_UnCompletedLookBtn.SetActive(item.state == EIndianaState.NotCompleted);
        this.m_EndImg.SetActive(item.state == EIndianaState.Completed);
        // The ticker starts hidden; ShowMsg or RefreshItem reveal it.
        this.m_MsgObj.SetActive(false);
        this.m_Mesh.transform.parent.gameObject.SetActive(item.state == EIndianaState.NotCompleted);
    }

    private void InitItemInfo(string itemInfo)
    {
        int count;
        int leftTime;
        // The string holds item id, count and remaining time separated by commas, e.g. "101,2,0"
        // gives id 101, count 2, time 0.
        string[] strArray = itemInfo.Split(new char[] { ',' });
        // m_GoodId is written by the first TryParse even when a later one fails; the prize view is
        // set only when all three parse.
        if (((int.TryParse(strArray[0], out this.m_GoodId) && int.TryParse(strArray[2], out leftTime)) && int.TryParse(strArray[1], out count)))
        {
            this.m_Item.InitItem(new CommonItemInfo { ItemId = this.m_GoodId, Count = count, LeftTime = leftTime }, true, false);
            this.m_Item.SetViewVisible(true);
        }
    }

    public void OnClickBuyCodeBtn()
    {
        // The highlight is cleared before the owner handles the purchase.
        this.OnSelected(false);
        if (this.m_LuckTreasureCtrl != null)
        {
            this.m_LuckTreasureCtrl.OnClickBuyBtn(this.m_ItemId);
        }
    }

    public void OnClickLookBtn()
    {
        // The query names the entry and the turn stored at the last Init or RefreshItem; the wait
        // indicator is keyed to the matching response id.
        PlayerIndianaResultQueryReq req = new PlayerIndianaResultQueryReq {
            entryId = this.m_ItemId,
            turn = this.m_CurTurn
        };
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_INDIANA_RESULT_QUERY_RSP);
    }

    public void OnSelected(bool selected)
    {
        this.m_SelectLight.SetActive(selected);
    }
    /// <summary>
    /// 设置该条目的百分比的位置
    /// </summary>
    /// <param name="percent"></param>
    private void SetEffectPercent(float percent)
    {
        // Only x follows percent; y and z stay fixed.
        this.m_Mesh.transform.localScale = new Vector3(percent, 1f, 1.425f);
        // While the slider is below full, both texture offsets follow progress, e.g. percent 0.405
        // gives _ScrollX -20.25 and _Scroll2X -10.125; when full they are pinned to -1 and 1.
        if (this.m_ScheduleSlider.value < 1f)
        {
            this.m_Mesh.materials[0].SetFloat("_ScrollX", -0.5f * percent * 100f);
            this.m_Mesh.materials[0].SetFloat("_Scroll2X", -0.25f * percent * 100f);
        }
        else
        {
            this.m_Mesh.materials[0].SetFloat("_ScrollX", -1f);
            this.m_Mesh.materials[0].SetFloat("_Scroll2X", 1f);
        }
        // The mesh is hidden at zero progress and at an exactly full slider, so it shows only in
        // between.
        if ((percent == 0f) || (this.m_ScheduleSlider.value == 1f))
        {
            this.m_Mesh.gameObject.SetActive(false);
        }
        else
        {
            this.m_Mesh.gameObject.SetActive(true);
        }
    }

    public void RefreshBtnStatus()
    {
        // With no status record for the activity, the Go button keeps its previous interactable
        // state.
        PlayerActivityStatus activityStatusByType = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.Indiana);
        if (activityStatusByType != null)
        {
            this.m_GoBtn.interactable = activityStatusByType.activityStatus == ACTIVITY_STATUS_TYPE.OPENING;
        }
    }

    public void RefreshCloseBtn()
    {
        // Forces the closed look whatever the stored state: result button and end image on; Go,
        // pending look, progress effect and ticker off.
        this.m_LookBtn.SetActive(true);
        this.m_GoBtn.gameObject.SetActive(false);
        this.m_UnCompletedLookBtn.SetActive(false);
        this.m_EndImg.SetActive(true);
        this.m_Mesh.transform.parent.gameObject.SetActive(false);
        // Only the first MoveText on the text's parent is stopped here.
        MoveText moveText = this.m_MsgTxt.transform.parent.gameObject.GetComponent<MoveText>();
        if (moveText != null)
        {
            moveText.Deactive();
        }
        this.m_MsgObj.SetActive(false);
    }

    public void RefreshItem(IndianaItem item)
    {
        this.m_ItemData = item;
        this.m_CurTurn = item.turn;
        IndianaItemEntry luckTreasureConfsById = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(item.entryId);
        // The config is not resolved again for the prize, so the m_GoodId from Init decides
        // whether progress is updated.
        if (GlobalFunc.GetStaticDataById<ItemStaticData>(this.m_GoodId) != null)
        {
            this.m_ScheduleSlider.GetComponent<Slider>().enabled = false;
            this.m_ScheduleSlider.value = item.count/((float) luckTreasureConfsById.CodeNum);
            this.m_ScheduleTxt.text = item.count + "/" + luckTreasureConfsById.CodeNum;
            float percent = item.count/((float) luckTreasureConfsById.CodeNum);
            this.SetEffectPercent(percent*1.35f);
            if (item.count == 0)
            {
                this.m_HandleObj.SetActive(false);
            }
            else
            {
                this.m_HandleObj.SetActive(true);
            }
        }
        this.RefreshBtnStatus();
        // Turn and code count texts are updated even when the prize lookup finds nothing.
        this.m_TurnTxt.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_TurnNum, new string[] { item.turn.ToString(), luckTreasureConfsById.TurnNum.ToString() });
        this.m_MyCodeCount.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_MyCodeCount, new string[] { item.myCodeNum.ToString() });
        this.m_LookBtn.SetActive(item.state == EIndianaState.Completed);
        this.m_GoBtn.gameObject.SetActive(item.state == EIndianaState.NotCompleted);
        this.m_UnCompletedLookBtn.SetActive(item.state == EIndianaState.NotCompleted);
        this.m_EndImg.SetActive(item.state == EIndianaState.Completed);
        // Unlike Init, the ticker object shows for every not-completed entry.
        this.m_MsgObj.SetActive(item.state == EIndianaState.NotCompleted);
    }

    public void ShowMsg(IndianaCodeBuyNtf ntf)
    {
        // Notices for entries that are no longer open are ignored.
        if (this.m_ItemData.state == EIndianaState.NotCompleted)
        {
            List<string> contents = new List<string>();
            if (this.m_ShowMsg == null)
            {
                this.m_ShowMsg = ntf;
            }
            this.m_MsgObj.SetActive(true);
            // Nothing rolls until ActivityLogic has recorded a notice time.
            if (ActivityLogic.Instance.m_IndianaMsgTime != DateTime.MinValue)
            {
                // If this notice is the newest one stored for the entry, only its own codes are
                // shown, one line per code; otherwise every stored notice for the entry is
                // replayed in the order the dictionary enumerates them.
                if (ActivityLogic.Instance.m_CodeBuyNtf[this.GetIndinaId()].Values.Last() == ntf)
                {
                    this.m_ShowMsg = ntf;
                    // The shown notice and its time are kept on the item.
                    this.m_ShowTime = ActivityLogic.Instance.m_IndianaMsgTime;
                    for (int i = 0; i < ntf.CodeList.Count; i++)
                    {
                        contents.Add(SystemTips.GetTipsContent(ETipsCode.LuckTreasure_CodeBuyMsg, new string[] { ntf.RoleName, ntf.CodeList[i].ToString() }));
                    }
                }
                else
                {
                    foreach (KeyValuePair<int, Dictionary<DateTime, IndianaCodeBuyNtf>> pair in ActivityLogic.Instance.m_CodeBuyNtf)
                    {
                        if (pair.Key == this.GetIndinaId())
                        {
                            foreach (KeyValuePair<DateTime, IndianaCodeBuyNtf> pair2 in pair.Value)
                            {
                                for (int j = 0; j < pair2.Value.CodeList.Count; j++)
                                {
                                    contents.Add(SystemTips.GetTipsContent("LuckTreasure_CodeBuyMsg", new string[] { pair2.Value.RoleName, pair2.Value.CodeList[j].ToString() }));
                                }
                            }
                        }
                    }
                }
                // Every old ticker is deactivated before a new MoveText is added to the same object.
                foreach (MoveText moveText in this.m_MsgTxt.transform.parent.gameObject.GetComponents<MoveText>())
                {
                    moveText.Deactive();
                }
                // A fresh MoveText is added for each notice and rolls the collected lines through
                // m_MsgTxt.
                this.m_MsgTxt.transform.parent.gameObject.AddComponent<MoveText>().InitRollInfo(contents, this.m_MsgTxt, false, true, EMoveType.Indiana);
            }
        }
    }
}
