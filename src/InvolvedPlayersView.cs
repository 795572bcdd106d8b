/*
 * Shows a pop-up listing the players involved in one treasure entry, with a row of turn toggles
 * and a summary of the main player's own part in it. ShowView stores the item, controller and
 * code, and builds the turn row from the entry's config once per opening. It then refreshes the
 * player list through RefreshPlayerView. Turn item views are recycled through a pool list, and
 * m_HasInit stops the turn row from being rebuilt until OnClickClose clears it. Each turn info
 * carries a reference to this view along with the shared toggle group.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InvolvedPlayersView : MonoBehaviour
{
    [SerializeField] private InvolvedPlayerItem m_MyView;

    [SerializeField] private Text m_NoMessageTxt;

    [SerializeField] private GameObject m_GoBtn;

    [SerializeField] private RectTransform m_TurnLayout;

    [SerializeField] private GameObject m_TurnPreb;

    [SerializeField] private GameObject m_NextImg;

    [SerializeField] private GameObject m_EmptyObj;

    [SerializeField] private Text m_EmptyTxt;

    [SerializeField] private GameObject m_MyCodeObj;

    [SerializeField] private ToggleGroup m_TurnToggleGroup;

    [SerializeField] private ScrollListView m_InvoledListView;

    [SerializeField] private TurnListView m_TurnListView;

    private LuckTreasureControl m_Ctrl;

    private int m_EntryId;

    private bool m_HasInit;

    /// <summary>
    /// Item views currently in the turn row; m_TurnPool holds released ones for reuse by
    /// CreateTurnItem.
    /// </summary>
    private List<IndianaTurnItem> m_TurnList = new List<IndianaTurnItem>();

    private List<IndianaTurnItem> m_TurnPool = new List<IndianaTurnItem>();

    private IndianaItem m_Item = new IndianaItem();

    private string m_code = string.Empty;

    public void ShowView(IndianaItem item, Dictionary<ulong, IndianaPlayer> playerDic, LuckTreasureControl ctrl, bool hasReward, string code, int turn)
    {
        m_Item = item;
        m_Ctrl = ctrl;
        m_EntryId = item.entryId;
        m_code = code;
        StaticData.IndianaItemEntry luckTreasureConfsById = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(item.entryId);
        // The turn row is built only on the first show after opening or after OnClickClose, and
        // later calls refresh just the players. With no config the row is left as it was.
        if (luckTreasureConfsById != null && !m_HasInit)
        {
            HideRankItems();
            List<IndianaTurnItem> list = new List<IndianaTurnItem>();
            // Item views are capped at the list view's maximum, while turn infos cover every turn.
            // For example, TurnNum 8 with ItemMaxCount 5 gives 5 views and 8 infos numbered 1 to
            // 8.
            for (int i = 0; i < luckTreasureConfsById.TurnNum && i < m_TurnListView.ItemMaxCount; i++)
            {
                IndianaTurnItem indianaTurnItem = CreateTurnItem();
                m_TurnList.Add(indianaTurnItem);
                list.Add(indianaTurnItem);
            }
            List<object> turnInfoList = new List<object>();
            for (int j = 0; j < luckTreasureConfsById.TurnNum; j++)
            {
                InvolvedPlayerTurnInfo involvedPlayerTurnInfo = new InvolvedPlayerTurnInfo();
                involvedPlayerTurnInfo.Id = luckTreasureConfsById.Id;
                involvedPlayerTurnInfo.Turn = j + 1;
                involvedPlayerTurnInfo.View = this;
                involvedPlayerTurnInfo.ToggleGroup = m_TurnToggleGroup;
                involvedPlayerTurnInfo.m_CurTurn = turn;
                turnInfoList.Add(involvedPlayerTurnInfo);
            }
            m_TurnListView.RefreshData(turnInfoList, list, this, turn);
            m_HasInit = true;
        }
        RefreshPlayerView(item, playerDic, hasReward, code, luckTreasureConfsById);
        m_EmptyObj.gameObject.SetActive(false);
        m_MyCodeObj.SetActive(true);
        base.gameObject.SetActive(true);
    }

    private void RefreshPlayerView(IndianaItem item, Dictionary<ulong, IndianaPlayer> playerDic, bool hasReward, string code, StaticData.IndianaItemEntry entry)
    {
        // The main player's own entry, looked up by role id, fills m_MyView. Otherwise the empty
        // form is shown, with the go button only while the item is not completed.
        if (playerDic.ContainsKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
        {
            m_MyView.Init(playerDic[GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId], false, code);
            m_NoMessageTxt.gameObject.SetActive(value: false);
            m_GoBtn.SetActive(value: false);
        }
        else
        {
            m_MyView.Init();
            m_NoMessageTxt.gameObject.SetActive(value: true);
            m_GoBtn.SetActive(item.state == EIndianaState.NotCompleted);
        }
        // Entry is null when ShowView finds no config; the next arrow then stays hidden.
        m_NextImg.SetActive(entry != null && entry.TurnNum > 5);
        List<object> list = new List<object>();
        int playerIndex = 0;
        // Only the first pair the dictionary yields receives hasReward and code, and every later
        // player gets false and an empty code. That first entry ends up at the head of the list
        // whether it is inserted or added, since the list is still empty then.
        foreach (KeyValuePair<ulong, IndianaPlayer> player in playerDic)
        {
            InvolvedPlayerInfo involvedPlayerInfo = new InvolvedPlayerInfo();
            involvedPlayerInfo.player = player.Value;
            involvedPlayerInfo.hasreward = ((playerIndex == 0) ? hasReward : false);
            involvedPlayerInfo.code = ((playerIndex == 0) ? code : string.Empty);
            if (involvedPlayerInfo.hasreward)
            {
                list.Insert(0, involvedPlayerInfo);
            }
            else
            {
                list.Add(involvedPlayerInfo);
            }
            playerIndex++;
        }
        m_InvoledListView.RefreshData(list);
    }

    private void HideRankItems()
    {
        // Moves every current turn item to the pool and drops null entries; destroyed Unity
        // objects compare equal to null.
        while (m_TurnList.Count > 0)
        {
            IndianaTurnItem indianaTurnItem = m_TurnList[0];
            m_TurnList.RemoveAt(0);
            if (indianaTurnItem != null)
            {
                m_TurnPool.Add(indianaTurnItem);
            }
        }
    }

    private IndianaTurnItem CreateTurnItem()
    {
        IndianaTurnItem indianaTurnItem = null;
        // Pooled items are taken from the front, and new ones are instantiated under m_TurnLayout
        // with a reset transform. Either way the item is returned inactive, leaving activation to
        // the caller.
        if (m_TurnPool.Count > 0)
        {
            indianaTurnItem = m_TurnPool[0];
            m_TurnPool.RemoveAt(0);
            indianaTurnItem.gameObject.SetActive(value: false);
        }
        else
        {
            GameObject turnObj = Object.Instantiate(m_TurnPreb);
            indianaTurnItem = turnObj.GetComponent<IndianaTurnItem>();
            Transform turnTrans = turnObj.transform;
            turnTrans.SetParent(m_TurnLayout);
            GlobalFunc.InitialTransform(turnTrans);
            indianaTurnItem.gameObject.SetActive(value: false);
        }
        return indianaTurnItem;
    }

    public void OnScrollContentValueChanged(bool visible)
    {
        m_NextImg.SetActive(visible);
    }

    public void OnClickGoToIndianaBtn()
    {
        // Hands the entry id to the controller if one was given, then hides the view. m_HasInit
        // stays set, so the next ShowView does not rebuild the turn row.
        if (m_Ctrl != null)
        {
            m_Ctrl.OnSelectedItem(m_EntryId);
        }
        base.gameObject.SetActive(value: false);
    }

    public void OnClickClose()
    {
        // Clearing the flag makes the next ShowView return the turn items to the pool and build a
        // fresh row.
        m_HasInit = false;
        base.gameObject.SetActive(value: false);
    }

    public void OnShowEmpty(int turn, int curTurn)
    {
        // The selected turn and the current turn fill the tip's two arguments. The empty panel
        // then replaces the my-code object, and ShowView swaps them back.
        m_EmptyTxt.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_TurnEmptyTxt, new string[]
        {
            turn.ToString(),
            curTurn.ToString()
        });
        m_EmptyObj.SetActive(true);
        m_MyCodeObj.SetActive(false);
    }
}

public class InvolvedPlayerTurnInfo
{
    public int Id;

    public int Turn;

    public InvolvedPlayersView View;

    public ToggleGroup ToggleGroup;

    public int m_CurTurn;
}

public class InvolvedPlayerInfo
{
    public IndianaPlayer player;

    public bool hasreward;

    public string code;
}
