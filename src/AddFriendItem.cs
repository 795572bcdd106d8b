using System;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's name and level with an add-friend button (shown only for players who are not yet
/// friends) and an expand button that calls OnExpendAction.
/// </summary>
public class AddFriendItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private GameObject m_AddBtn;

    private FriendInfo m_FriendInfo;

    public Action OnExpendAction;

    public FriendInfo FriendInfo
    {
        get { return m_FriendInfo; }
        set
        {
            m_FriendInfo = value;
            m_NameText.text = value.name;
            m_LevelText.text = value.level.ToString();
            bool isSelf = GamePlayer.MainPlayer != null && value.id == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            m_AddBtn.SetActive(!isSelf && FriendLogic.Instance.GetRelationById(value.id) != ERelationType.Friend);
        }
    }

    public void OnClickAdd()
    {
        CommonUI.Instance.ApplyFriendTipsBox.RefreshUI(m_FriendInfo);
        CommonUI.Instance.ApplyFriendTipsBox.gameObject.SetActive(true);
    }

    public void OnClickExpend()
    {
        if (OnExpendAction != null)
            OnExpendAction();
    }
}
