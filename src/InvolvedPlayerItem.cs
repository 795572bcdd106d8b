/*
 * A row for one participant in the involved-players list. The three-argument Init fills it from
 * server player data and shows the code and success marks only when hasreward is true. The
 * parameterless Init fills it from the local main player with an empty code count. Clicking the
 * head opens the operate panel for anyone but the local player.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvolvedPlayerItem : MonoBehaviour, IScrollItem
{
	[SerializeField]
	private FaceItem m_HeadIcon;
	[SerializeField]
	private Image m_SexImg;
	[SerializeField]
	private Text m_NameTxt;
	[SerializeField]
	private Text m_LevelTxt;
	[SerializeField]
	private Image m_VipImg;
	[SerializeField]
	private Text m_CodeNum;
	[SerializeField]
	private GameObject m_CodeObj;
	[SerializeField]
	private CodeItem m_CodeItem;
	[SerializeField]
	private GameObject m_SuccessObj;
	[SerializeField]
	private LayoutElement m_LayoutElement;

	private ulong m_RoleId;

	public void Init(Protocols.IndianaPlayer info, bool hasreward, string code)
	{
		// The code row always gets its success image; hasreward only decides whether the code
		// object is shown.
		m_CodeItem.InitItem(code, true);
		m_CodeObj.SetActive(hasreward);
		m_SuccessObj.SetActive(hasreward);
		m_RoleId = info.roleId;
		m_HeadIcon.InitImageItem(info.roleId, info.Sex, info.headIcon, info.headFrameID);
		m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(info.Sex);
		m_NameTxt.text = info.name;
		m_LevelTxt.text = SystemTips.GetTipsContent("All_Level") + info.level;
		// A VIP level of 0 or less clears the badge sprite and hides its image.
		m_VipImg.sprite = info.vipLevel <= 0 ? null : CommonUI.Instance.GetVipSmallSprite(true, info.vipLevel);
		m_VipImg.gameObject.SetActive(info.vipLevel > 0 ? true : false);
		m_CodeNum.text = info.codeNum.ToString();
	}

	public void Init()
	{
		PlayerAttrData data = GamePlayer.MainPlayer.PlayerAttr.AttrData;
		m_RoleId = data.RoleId;
		m_HeadIcon.InitImageItem(data.RoleId, data.Sex, data.Avatar, data.HeadFrameID);
        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(data.Sex);
        m_NameTxt.text = data.Name;
        m_LevelTxt.text = SystemTips.GetTipsContent("All_Level") + data.Level;
        m_VipImg.sprite = !data.IsVip ? null : CommonUI.Instance.GetVipSmallSprite(data.IsVip, data.VipLevel);
		m_VipImg.gameObject.SetActive(data.IsVip);
		// m_CodeItem and the reward marks are not touched here, so they keep whatever the last
		// Init set.
		m_CodeNum.text = string.Empty;
	}

	public void OnClickHead()
	{
		if(m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
		{
			CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, null, m_RoleId);
		}
	}

	public void RefreshUI(object uiData)
	{
		if(uiData != null)
		{
			InvolvedPlayerInfo info = uiData as InvolvedPlayerInfo;
			// uiData is expected to be an InvolvedPlayerInfo.
			Init(info.player, info.hasreward, info.code);
		}
	}

    public float GetPreferredLength()
    {
        return m_LayoutElement.preferredHeight;
    }

	public void Release()
	{
		this.gameObject.SetActive(false);
	}
}
