/*
 * Holds the messages of a message box that persists across scenes and shows or hides its view.
 * Push inserts each new message at the front, so the list runs from newest to oldest, and then
 * tells the button which icon to signal. MsgBoxView reads this same list instance through
 * GetMsgList, so removals made here appear in the view on its next refresh. Awake must cache the
 * transforms before AttachTo, ShowUI or Free runs.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消息盒子
/// </summary>
public class MsgBoxControl : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField] private MsgBoxView m_MsgBoxView;                   // 消息视图

    [SerializeField] private MsgBoxBtnControl m_MsgBoxBtn;             // 消息按钮

    private Transform m_Transform;
    private RectTransform m_RectTransform;
    private readonly List<MsgBoxItemModel> m_ModelList = new List<MsgBoxItemModel>();        // 各消息模型列表

    public void AttachTo(Transform parentTran, bool top = false)
    {
        // Position, size delta and scale are reset after reparenting so no offset or scaling from
        // the previous parent remains.
        m_Transform.SetParent(parentTran);

        if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;
    }

    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        SetViewVisible(true);

        // Every show resets the view to page 1.
        m_MsgBoxView.RefreshData();
    }

    public void HideUI()
    {
        SetViewVisible(false);
    }

    public void Free()
    {
        var commonRootTran = CommonUI.Instance.GetTransform();
        if (m_Transform.parent != commonRootTran)
        {
            m_Transform.SetParent(commonRootTran);
        }
        SetViewVisible(false);
    }

    /// <summary>
    /// 压入消息
    /// </summary>
    /// <param name="model"></param>
    public void Push(MsgBoxItemModel model)
    {
        m_ModelList.Insert(0, model);
        m_MsgBoxBtn.NoticeMsgBox(GetMsgBoxShakeStatus());
    }

    /// <summary>
    /// 获取消息列表
    /// </summary>
    /// <returns></returns>
    public List<MsgBoxItemModel> GetMsgList()
    {
        return m_ModelList;
    }

    /// <summary>
    /// 删除消息
    /// </summary>
    /// <param name="model"></param>
    public void RemoveMsg(MsgBoxItemModel model)
    {
        if (m_ModelList.Contains(model))
        {
            m_ModelList.Remove(model);
        }
    }

    public void RemoveAllDGJoinMsg(List<JoinDanceGroupApplicantBody> applyList)
    {
        if (applyList == null || applyList.Count <= 0)
        {
            return;
        }

        List<int> waitRemove = new List<int>();
        if(applyList != null)
        {
            // Only guild-icon messages can match, and each is compared with the tip text built for
            // every applicant; the break records each index only once.
            for (int i = 0; m_ModelList.Count > 0 && i < m_ModelList.Count; i++)
            {
                for (int j = 0; j < applyList.Count; j++)
                {
                    string msgLog = SystemTips.GetTipsContent("DG_SomeoneApplyJoin", applyList[j].name);
                    if (m_ModelList[i].IconType == EMsgBoxItemIconType.DanceGroup && m_ModelList[i].MsgText == msgLog)
                    {
                        waitRemove.Add(i);
                        break;
                    }
                }
            }
        }
        if (waitRemove.Count > 0)
        {
            // Removing from the highest index down keeps the lower indices valid; recorded indices
            // 1 and 4 are removed as 4, then 1.
            for (int i = waitRemove.Count - 1; i >= 0; i--)
            {
                m_ModelList.RemoveAt(waitRemove[i]);
            }
        }
    }

    /// <summary>
    /// 获取消息抖动状态
    /// </summary>
    /// <returns></returns>
    public EMsgBoxItemIconType GetMsgBoxShakeStatus()
    {
        // Returns the icon type of the newest unread message, or None when every message is read
        // or the list is empty.
        for (int i = 0; i < m_ModelList.Count; i++)
        {
            MsgBoxItemModel model = m_ModelList[i];
            if(!model.BeRead)
            {
                return model.IconType;
            }
        }
        return EMsgBoxItemIconType.None;
    }

    /// <summary>
    /// 清空消息
    /// </summary>
    public void ClearMsg()
    {
        foreach (var model in m_ModelList)
        {
            // Each message's ignore callback runs before the list is cleared, and the button is
            // then told None because the list is empty.
            if (model.OnIgnoreAction != null)
            {
                model.OnIgnoreAction();
            }
        }
        m_ModelList.Clear();
        m_MsgBoxBtn.NoticeMsgBox(GetMsgBoxShakeStatus());
    }

    #region 内部实现

    private void Awake()
    {
        DontDestroyOnLoad(this);

        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();
        SetViewVisible(false);
    }

    private void SetViewVisible(bool visible)
    {
        m_MsgBoxView.gameObject.SetActive(visible);
    }
    #endregion
}
