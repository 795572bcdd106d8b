/*
 * Shows the party activity ranking from a list response, together with a summary of the player's
 * own party. Row objects are pooled in m_ItemList. Existing rows are reused in order, new ones are
 * instantiated under Layout only when the list is longer, and surplus rows are hidden. HideView
 * hides the rows but keeps the pool for the next ShowView.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartyActivityRankView : MonoBehaviour
{
    [SerializeField]
    private Transform Layout;
    [SerializeField]
    private GameObject m_RankItemPre;

    [SerializeField]
    private Text m_RoomNum;//房间号

    [SerializeField]
    private Text m_RoomName;//房间名称

    [SerializeField]
    private Text m_Level;//等级

    [SerializeField]
    private Text m_HostName;//房主名称

    [SerializeField]
    private Text m_RoomActivity;//房间活跃度

    [SerializeField]
    private GameObject m_Myobj;//自己房间信息

    /// <summary>
    /// Row pool that grows and never shrinks; the index in it matches the list position.
    /// </summary>
    private List<PartyActivityRankItem> m_ItemList = new List<PartyActivityRankItem>();
    
    public void ShowView(PartySceneActivityRankListRsp rsp)
    {
        // Copying into a new list turns a null response list into an empty one, so every row gets
        // hidden.
        List<PartySceneElem> list = new List<PartySceneElem>();
        if (rsp.list != null)
        {
            list.AddRange(rsp.list);
        }
        PartyActivityRankItem item;
        for (int i = 0; i < list.Count; i++)
        {
            // With 5 pooled rows and 8 entries, rows 0 to 4 are reused and 3 new ones are made.
            if (i < m_ItemList.Count)
            {
                item = m_ItemList[i];
            }
            else
            {
                GameObject go = Instantiate(m_RankItemPre);
                go.transform.SetParent(Layout);
                // Called after SetParent, so it acts on the row once it sits under Layout.
                GlobalFunc.InitialRectTransform(go.GetComponent<RectTransform>());
                item = go.GetComponent<PartyActivityRankItem>();
                m_ItemList.Add(item);
            }
            // Rank is position plus one, so the response order is taken as the rank order.
            item.Init(list[i].hostPlayerInfo, (i + 1), list[i].sceneInfo, list[i].value);
            item.gameObject.SetActive(true);
        }
        // With 8 pooled rows and 5 entries, rows 5 to 7 are hidden.
        if (list.Count < m_ItemList.Count)
        {
            for (int i = list.Count; i < m_ItemList.Count; i++)
            {
                m_ItemList[i].gameObject.SetActive(false);
            }
        }
	
        //显示自己派对信息
        if (rsp.mySceneInfo == null)
        {
            // Without the player's own party, the summary block is hidden.
            m_Myobj.SetActive(false);
        }
        else
        {
            // The summary reads sceneInfo and hostPlayerInfo of the player's own entry.
            m_Myobj.SetActive(true);

            //房间号
            m_RoomNum.text = rsp.mySceneInfo.sceneInfo.sceneIndex.ToString();
            //房间名称
            m_RoomName.text = rsp.mySceneInfo.sceneInfo.sceneName;
            //等级
            m_Level.text = rsp.mySceneInfo.sceneInfo.level.ToString();
            //房主名称
            m_HostName.text = rsp.mySceneInfo.hostPlayerInfo.name;
            //人气值
            m_RoomActivity.text = rsp.mySceneInfo.value.ToString();
        }
        gameObject.SetActive(true);
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }

    public void HideView()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            m_ItemList[i].gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
