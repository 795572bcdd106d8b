using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class UIPartySelectItem : MonoBehaviour
{
	/// <summary>
	/// 显示主题 icon
	/// </summary>
	[SerializeField]
	private Image m_Icon;
	/// <summary>
	/// 显示人气值
	/// </summary>
	[SerializeField]
	private Text m_Popularity;
	/// <summary>
	/// 奖励Item
	/// </summary>
	[SerializeField]
	private GameObject m_RewardPre;
	/// <summary>
	/// 奖励布局
	/// </summary>
	[SerializeField]
	private Transform m_RewardLayout;
	/// <summary>
	/// sprites 配置不同的主题环境
	/// </summary>
	[SerializeField]
	private Sprite[] m_Sprites;

	/// <summary>
	/// 开启的object
	/// </summary>
	[SerializeField]
	private GameObject m_OpenObj;

	/// <summary>
	/// 未开启的object
	/// </summary>
	[SerializeField]
	private GameObject m_NotOpneObj;
	/// <summary>
	/// 进入活动馆按钮
	/// </summary>
	[SerializeField]
	private Button m_SelectBtn;


	/// <summary>
	/// 控制对象
	/// </summary>
	PartySelectControl m_SelectControl;

	/// <summary>
	/// 主题数据
	/// </summary>
	private PartySceneEntry m_Enty;
	/// <summary>
	/// 主题Id
	/// </summary>
	private int m_SceneId;

	private float m_PreClickTime;
	private bool m_CanClick = true;

	/// <summary>
	/// 是否开启
	/// </summary>
	public bool IsOpen
	{
		// False until Init has run.
		get { return m_Enty != null && m_Enty.IsOpening == 1; }
	}

	/// <summary>
	/// 主要是为了异常情况时按钮仍然是点击状态的处理办法
	/// </summary>
	public void ResetClickState()
	{
		m_CanClick = true;
	}

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="entry"></param>
	public void Init(int id, PartySceneEntry entry, PartySelectControl selectControl)
	{
		m_Enty = entry;
		m_SelectControl = selectControl;

		//图标
		m_Icon.sprite = GetSpriteByType(entry.IconId);

		//开启状态
		m_OpenObj.SetActive(entry.IsOpening == 1 && m_Enty.Type != 4);
		m_NotOpneObj.SetActive(!(entry.IsOpening == 1));
		m_SelectBtn.interactable = entry.IsOpening == 1;
	}

	/// <summary>
	/// 主题奖励
	/// </summary>
	/// <param name="activity"></param>
	public void SetPartyThemInfo(int activity)
	{
		m_Popularity.text = activity.ToString();
	}

	/// <summary>
	/// 按键事件
	/// </summary>
	public void OnClick()
	{
		// Same 2-second guard as the facility click; ResetClickState lets the first click through
		// again straight away.
		bool canOpe = false;
		if(m_CanClick)
		{
			m_CanClick = false;
			canOpe = true;
		}
		else
		{
			float preTime = Time.realtimeSinceStartup;
			float time = preTime - m_PreClickTime;
			if(time > 2f)
			{
				canOpe = true;
			}
		}

		if(!canOpe)
		{
			return;
		}

		m_PreClickTime = Time.realtimeSinceStartup;

		// Type 4 enters the wedding lobby; any other type enters the lobby with the entry id.
		if(m_Enty.Type == 4)
		{
			m_SelectControl.EnterWeddingLobby();
		}
		else
		{
			m_SelectControl.EnterLobby(m_Enty.Id);
		}
	}

	#region private methods

	/// <summary>
	/// 根据类型选择icon
	/// </summary>
	/// <param name="iconId"></param>
	/// <returns></returns>
	private Sprite GetSpriteByType(int iconId)
	{
		switch (iconId)
		{
			case 1:
				return m_Sprites[0];
			case 2:
				return m_Sprites[1];
			case 3:
				return m_Sprites[2];
			// An unknown icon id falls back to the first sprite.
			default:
				return m_Sprites[0];
		}
	}
	#endregion
}
