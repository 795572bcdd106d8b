/*
 * Fills the player's lucky-treasure record list and announcement board from one response, then
 * makes itself visible; the close button only hides it again.
 */
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardMessageView : MonoBehaviour
{
    [SerializeField]
    private GameObject m_EmptyObj;
    [SerializeField]
    private GameObject m_EmptyView;
    [SerializeField]
    private Text m_EmptyTxt;
    [SerializeField]
    private ScrollListView m_ItemListView;
    [SerializeField]
    private ScrollListView m_BoardListView;
    private MyCodeMessage m_MyCodeMessage;
    private IndianaBoardItem m_AnnounceText;

    public void ShowView(PlayerMyIndianaRecordRsp rsp)
    {
        // An empty record list shows a tip text, and the item list is not refreshed, so it keeps
        // its earlier rows.
        if (rsp.recordList.Count < 1)
        {
            this.m_EmptyTxt.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasute_NoRecordTipTxt);
            this.m_EmptyObj.SetActive(true);
        }
        else
        {
            // The list view takes plain objects, so records are copied into a list of object.
            List<object> infoList = new List<object>();
            for (int i = 0; i < rsp.recordList.Count; i++)
            {
                infoList.Add(rsp.recordList[i]);
            }
            this.m_ItemListView.RefreshData(infoList);
            this.m_EmptyObj.SetActive(false);
        }
        // An empty announcement list leaves the board with whatever it held before.
        if (rsp.announcementList.Count >= 1)
        {
            List<object> boardList = new List<object>();
            for (int j = 0; j < rsp.announcementList.Count; j++)
            {
                boardList.Add(rsp.announcementList[j]);
            }
            this.m_BoardListView.RefreshData(boardList);
        }
        base.gameObject.SetActive(true);
    }

    public void OnClickCloseBtn()
    {
        base.gameObject.SetActive(false);
    }
}
