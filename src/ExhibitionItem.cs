/*
 * Shows one CostumeOrnament as a cell of the exhibition list: its name, an out-print mark, a
 * background for its level, and a timed-sale tag (ActivityId 1) or auction tag (ActivityId 2).
 * Clicks on the cell are passed to ExhibitionHallControl for try-on and try-off, and to the parent
 * ExhibitionView for highlighting. SetParentAndControl must run before any click, and Init must
 * run before Update, because RefreshTag reads m_Ornament. Every frame the tags are checked again,
 * and the cell removes itself from its parent once its shelf time has passed.
 */
using System;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 展示界面的物品
/// </summary>
public class ExhibitionItem : CommonItemBase
{
	[SerializeField]
	private Text m_ItemName;

	[SerializeField]
	private Image m_OutPrintImg;

	[SerializeField]
	private GameObject m_ActivityTag;

	[SerializeField]
	private GameObject m_AuctionTag;

	[SerializeField]
	private GameObject m_TryOffButton;

	[SerializeField]
	private GameObject m_SelectImg;

	[SerializeField]
	private Image m_Bg;

	[SerializeField]
	private Sprite[] m_BgSprites;

	private CostumeOrnament m_Ornament;

	private ExhibitionHallControl m_Control;

	private ExhibitionView m_Parent;

	private int m_TargetId;

	public void OnClickTryOn()
	{
		// Only equipment not already worn is tried on, but the highlight moves in every case, so
		// clicking a worn item still selects it.
		if (!m_Control.IsOnCloth(ItemStaticData) && ItemStaticData.IsEquip())
		{
			m_Control.OnTryOnCloth(ItemStaticData);
		}
		m_Parent.UpdateGoodsHightLightState(m_TargetId);
	}

	public void OnClickTryOff()
	{
		if (ItemStaticData.IsEquip())
		{
			m_Control.OnTryOffCloth(ItemStaticData);
		}
	}

	public void ChangeHightLightState(int targetId)
	{
		// Only the cell whose target id matches shows the selection mark and the try-off button.
		if (m_TargetId == targetId)
		{
			m_SelectImg.SetActive(true);
			m_TryOffButton.SetActive(true);
		}
		else
		{
			m_SelectImg.SetActive(false);
			m_TryOffButton.SetActive(false);
		}
	}

	public void OnShowGoodTips()
	{
		ShowDetailView();
	}

	public void SetParentAndControl(ExhibitionHallControl control, ExhibitionView parent)
	{
		m_Parent = parent;
		m_Control = control;
	}

	public void Init(CostumeOrnament ctm, int targetId, EExhibitionLevel level)
	{
		m_Ornament = ctm;

		// Sprite 0 is for Legend and sprite 1 for Epic; any other level is logged and keeps the
		// current background.
		if (level == EExhibitionLevel.Legend)
		{
			m_Bg.sprite = m_BgSprites[0];
		}
		else if (level == EExhibitionLevel.Epic)
		{
			m_Bg.sprite = m_BgSprites[1];
		}
		else
		{
			GlobalFunc.LogError("EExhibitionLevel is error");
		}

		m_TargetId = targetId;
		InitItem(ctm.GoodsId, false, false);
		// When the item has no static data, the name shows as a single space.
		m_ItemName.text = ItemStaticData == null ? " " : ItemStaticData.Name;
		m_OutPrintImg.gameObject.SetActive(ctm.IsOutPrint);
		SetActivityTag(ctm);
		m_TryOffButton.gameObject.SetActive(false);
	}

	public void OnClickAuctionTag()
	{
		if (m_Ornament != null)
		{
			//判断拍卖状态
			PlayerActivityStatus act = AuctionLogic.Instance.GetStatus(m_Ornament.AuctionId);
			// With no status for the auction id, an "activity closed" tip is shown instead of the
			// auction window.
			if (act != null)
			{
				AuctionShowInfo showInfo = new AuctionShowInfo
				{
					toShowActivityId = m_Ornament.AuctionId,
					toShowSex = AuctionLogic.Instance.m_ExhibitionHallSex
				};

				UIManager.ShowUISync(EWndID.UI_Auction, showInfo);
			}
			else
			{
				CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(@"Auction_TheActivityHasClosed"), string.Empty, null, false));
			}
		}
	}

	private void SetActivityTag(CostumeOrnament costume)
	{
		//是否显示tag
		int id = costume.ActivityId;
		// For a timed sale the tag shows when begin <= now <= end, both ends included: with begin
		// 10:00 and end 12:00, it shows at 12:00. For an auction the tag shows only while the
		// status is OPENING and the auctioned item is this goods id.
		if (id == 1 || id == 2)
		{
			if (id == 1)    //限时购买
			{
				m_AuctionTag.SetActive(false);

				var begTime = DateTime.Parse(costume.CurActivBegTime);
				var endTime = DateTime.Parse(costume.CurActivEndTime);
				var curTime = ServerTime.Instance.CurServerTime;
				var diffTimeSpanToBeg = curTime - begTime;  //距离开始时间的时间间隔
				if (diffTimeSpanToBeg.TotalSeconds >= 0)
				{
					var diffTimeSpanToEnd = endTime - curTime;
					if (diffTimeSpanToEnd.TotalSeconds >= 0)
					{
					    m_ActivityTag.SetActive(true);
					}
					else
					{
					    m_ActivityTag.SetActive(false);
					}
				}
				else
				{
					m_ActivityTag.SetActive(false);
				}
			}
			else    //拍卖
			{
				m_ActivityTag.SetActive(false);

				var act = AuctionLogic.Instance.GetStatus(costume.AuctionId);
				if (act != null &&
					act.activityStatus == ACTIVITY_STATUS_TYPE.OPENING &&
					AuctionLogic.Instance.GetAuctionItemId(costume.AuctionId) == costume.GoodsId)
				{
					m_AuctionTag.SetActive(true);
				}
				else
				{
					m_AuctionTag.SetActive(false);
				}
			}
		}
		else
		{
			m_AuctionTag.SetActive(false);
			m_ActivityTag.SetActive(false);
		}
	}

	protected override void Update()
	{
		base.Update();
		RefreshTag();
	}

	private void RefreshTag()
	{
		// Applies the same tag rules as SetActivityTag each frame, parsing the times again every
		// time. When CheckTime fails for the shelf times, the parent removes the ornament and this
		// cell is hidden.
		var curTime = ServerTime.Instance.CurServerTime;

		if (m_Ornament.ActivityId == 1)
		{
			var begTime = DateTime.Parse(m_Ornament.CurActivBegTime);
			var endTime = DateTime.Parse(m_Ornament.CurActivEndTime);
			//前一个表达式 开始时间是否小于当前时间
			//后一个表达式 结束时间是否大于当前时间
			m_ActivityTag.SetActive((ServerTime.Instance.CurServerTime - begTime).TotalSeconds >= 0 && (endTime - curTime).TotalSeconds >= 0);
		}

		if (m_Ornament.ActivityId == 2)
		{
			var act = AuctionLogic.Instance.GetStatus(m_Ornament.AuctionId);
			if (act != null && act.activityStatus == ACTIVITY_STATUS_TYPE.OPENING &&
				AuctionLogic.Instance.GetAuctionItemId(m_Ornament.AuctionId) == m_Ornament.GoodsId)
			{
				m_AuctionTag.SetActive(true);
			}
			else
			{
				m_AuctionTag.SetActive(false);
			}
		}

		if (!ExhibitionData.Instance.CheckTime(m_Ornament.OnShelfTime, m_Ornament.OffShelfTime))
		{
			m_Parent.Remove(m_Ornament);
			SetViewVisible(false);
		}
	}
}
