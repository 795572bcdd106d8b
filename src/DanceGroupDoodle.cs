/*
 * Drives the dance group doodle panel: it shows the shared picture's completion and each brush's
 * cost and rewards, and it sends doodle and reward requests to the server. ShowDanceGroupDoodle
 * copies the activity info from MyDanceGroupData into m_DoodleInfo, which OnUseBursh and OnClickOk
 * read, so it must run before a brush is used. Using a brush goes through OnUseBursh, then a
 * confirmation dialog, then OnClickOk, which sends the request. The painting animation runs later,
 * when FinishDrawDoodle is called with the brush type. While the panel is enabled, item bag
 * updates refresh the brush costs, and disabling it tears down any running effect.
 */
using Protocols;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DanceGroupDoodle : MonoBehaviour
{
	[SerializeField]
	private Image m_DoodleImageIcon = null;

	[SerializeField]
	private Text m_Percent_25_PlayerName = null;

	[SerializeField]
	private Text m_Percent_50_PlayerName = null;

	[SerializeField]
	private Text m_Percent_75_PlayerName = null;

	[SerializeField]
	private Text m_percent_100_PlayerName = null;

	[SerializeField]
	private RectTransform m_Complete = null;

	[SerializeField]
	private Text m_DoodleCompleteness = null;

	[SerializeField]
	private Text m_DoodleAvailableCount = null;

	[SerializeField]
	private Text m_LeftDoodledCount = null;

	[SerializeField]
	private Text m_CountTips = null;

	[SerializeField]
	private GameObject m_DrawBtn = null;

	[SerializeField]
	private GameObject m_GrayDrawBtn = null;


	[SerializeField]
	private Text m_DoodleTimesText = null;

	[SerializeField]
	private RectTransform m_MarkPicImage = null;

	[SerializeField]
	private RectTransform m_ProgresBar = null;

	[SerializeField]
	private Sprite[] m_ResourceSprites = null;

	[SerializeField]
	private ResourceItem[] m_ItemBrushs = null;

	[SerializeField]
	private Transform[] m_PercentPoint = null;

	[SerializeField]
	private GameObject m_PaintingEffObj = null;
	[SerializeField]
	private Image m_PaintingEffBrushImg = null;

	[SerializeField]
	private GameObject m_PaintedEffObj = null;

	[SerializeField]
	private Sprite[] m_BrushSprites = null;

	[SerializeField]
	private Text m_CompleteTimesPercent = null;

	private DGActivityDoodleInfoBody m_DoodleInfo = null;

	/// <summary>
	/// Full height of the mask over the picture, cached in Awake before any resize.
	/// </summary>
	private float m_MaskHight = 0;

	/// <summary>
	/// Quick-buy id of the brush last picked in OnUseBursh, reused by OnClickBuy.
	/// </summary>
	private int m_SelectBrushId;
	//点击涂时涂的那个画笔的id
	private EDGActivityDoodleBrushTypes m_PaintBrushType = EDGActivityDoodleBrushTypes.Green;

	private void Awake()
	{
		// Read before ShowDanceGroupDoodle shrinks the mask, so later heights are scaled from the
		// original height.
		m_MaskHight = m_MarkPicImage.sizeDelta.y;
		m_DrawBtn.GetComponent<Button>().onClick.AddListener(() =>
		{
			OnGetDoodleReward();
		}
		);
		m_PaintedEffObj.SetActive(false);
		m_PaintingEffObj.SetActive(false);
	}

	public void FinishDrawDoodle(EDGActivityDoodleBrushTypes type)
	{
		// Stops any effect already running, so a second call restarts the animation instead of
		// overlapping it.
		StopAllCoroutines();
		StartCoroutine(ShowPaintingEff(type));
	}

	IEnumerator ShowPaintingEff(EDGActivityDoodleBrushTypes type)
	{
		float percent = MyDanceGroupData.s_MyDanceGroupData.GetDoodleInfoBody().DoodleCompletedPercent / 100f;
		percent = Mathf.Max(percent, 0f);
		percent = Mathf.Min(percent, 1f);
		// Maps completion to the brush height: 0% gives 205, 100% gives -90, and 40% gives 87.
		float yPos = percent * (-295f) + 205f;
		// Brush sprites are indexed by brush type minus one, so m_BrushSprites follows the enum
		// order starting at value 1.
		m_PaintingEffBrushImg.sprite = m_BrushSprites[(byte)type - 1];
		m_PaintingEffObj.transform.localPosition = new Vector3(Random.Range(-190, 100), (int)yPos, 0);
		m_PaintingEffObj.SetActive(true);

		// The brush sweeps 180 to the right and back in 0.7-second cycles from a random start.
		TweenPosition.Tween(m_PaintingEffObj, m_PaintingEffObj.transform.localPosition + new Vector3(180, 0, 0), true, EaseType.Linear, LoopType.Pingpong, 0.7f);

		// The painted mark sits 80 to the left of the brush, at a height of 170 for 0% down to
		// -170 for 100%.
		m_PaintedEffObj.transform.localPosition = new Vector3(m_PaintingEffObj.transform.localPosition.x - 80, 170 - (percent * 340), 0);
		m_PaintedEffObj.SetActive(true);

		// The brush shows for 2.1 seconds and the painted mark for one second longer; then a
		// reward tip is pushed for each brush slot whose type matches.
		yield return new WaitForSeconds(2.1f);

		m_PaintingEffObj.SetActive(false);
		yield return new WaitForSeconds(1f);
		m_PaintedEffObj.SetActive(false);

		for (int i = 0; i < m_ItemBrushs.Length; i++)
		{
			if (m_ItemBrushs[i].gameObject.GetComponent<DoodleBrushType>().m_DoodleBrushType == type)
			{
				CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Guild_FinishDrawDoodleTip", m_ItemBrushs[i].ContributionCount.ToString(), m_ItemBrushs[i].ExploitAmount.ToString(), m_ItemBrushs[i].BoomAmount.ToString()), false);
			}
		}
		
	}

	public void InitDanceGroupDoodleBox()
	{
		RefreshBurshInfo();
		ShowDanceGroupDoodle();
	}

	public void RefreshBurshInfo()
	{
		// Config entries map to m_ItemBrushs by index, so there must be at least as many slots as
		// entries.
		List<DGActivityDoodleBrushItemConfigBody> BrushItem = MyDanceGroupData.s_MyDanceGroupData.DoodleBrushSetting;

		if (BrushItem != null)
		{
			for (int i = 0; i < BrushItem.Count; ++i)
			{
				bool isResource = !BrushItem[i].IsConsumingItem;
				//消耗品
				int count = 0;
				int id = 0;
				Sprite res = null;
				// Resource-priced brushes pass item id 0 and a currency sprite, and resource types
				// other than the four listed leave the sprite null. Item-priced brushes pass the
				// item id and no sprite.
				if (isResource)
				{
					var BrushResource = BrushItem[i].ConsumingResourceSet;
					count = BrushResource.Value;
					if (BrushResource.Key == GameResourceTypes.DanceGroupExploit)
					{
						res = m_ResourceSprites[3];							
					}
					else if (BrushResource.Key == GameResourceTypes.CurrencyG)
					{
						res = m_ResourceSprites[1];
					}
					else if (BrushResource.Key == GameResourceTypes.CurrencyM)
					{
						res = m_ResourceSprites[0];
					}
					else if (BrushResource.Key == GameResourceTypes.Coupon)
					{
						res = m_ResourceSprites[2];
					}
				}
				else
				{
					var BrushItemConsuming = BrushItem[i].ConsumingGameItemSet;
					count = BrushItemConsuming.Value;
					id = BrushItemConsuming.Key;
				}
				m_ItemBrushs[i].ShowUseItem(id, isResource, count, BrushItem[i].GivenExploitAmount, BrushItem[i].GivenContributionAmount, 
					                            BrushItem[i].GivenBoomAmount, res);
			}
		}
		else GlobalFunc.LogError("DoodleBrushItemConfig is Null!");
	}

	public void ShowDanceGroupDoodle()
	{
		m_DoodleInfo = MyDanceGroupData.s_MyDanceGroupData.GetDoodleInfoBody();
		if (m_DoodleInfo == null)
		{
			return;
		}

		m_CompleteTimesPercent.text = m_DoodleInfo.DailyDoodleCompleteTimes + "/" + m_DoodleInfo.MaxDailyDoodleCompleteTimes;
		// Only the first three stage names are filled, so StageDoodler needs at least three
		// entries when it is present.
		if (m_DoodleInfo.StageDoodler != null)
		{
			m_Percent_25_PlayerName.text = m_DoodleInfo.StageDoodler[0];
			m_Percent_50_PlayerName.text = m_DoodleInfo.StageDoodler[1];
			m_Percent_75_PlayerName.text = m_DoodleInfo.StageDoodler[2];
		}


		//奖励物品值放置进度条上
		// Marks a quarter of the bar's width; the four points sit at -1, 0, 1 and 2 quarters from
		// its pivot.
		float tDis = m_ProgresBar.sizeDelta.x / 4;
		m_PercentPoint[0].localPosition = new Vector3(-tDis * 1, 0, 0);
		m_PercentPoint[1].localPosition = new Vector3(0, 0, 0);
		m_PercentPoint[2].localPosition = new Vector3(tDis * 1, 0, 0);
		m_PercentPoint[3].localPosition = new Vector3(tDis * 2, 0, 0);

		//进度条进度
		m_Complete.sizeDelta = new Vector2(m_DoodleInfo.DoodleCompletedPercent * 0.01f * 331f, 30);

		m_DoodleCompleteness.text = m_DoodleInfo.DoodleCompletedPercent.ToString();
		m_DoodleAvailableCount.text = m_DoodleInfo.ImageDoodleAvailableCount.ToString();
		// VIP levels below 3, from 3 to 17, and 18 or more each get their own tip.
		if (GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel < 3)
		{
			m_CountTips.text = SystemTips.GetTipsContent("Guild_DoodleVip3OneMore1");
		}
		else if (GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel < 18)
		{
			m_CountTips.text = SystemTips.GetTipsContent("Guild_DoodleVip3OneMore2");
		}
		else
		{
			m_CountTips.text = SystemTips.GetTipsContent("Guild_DoodleVip3OneMore3");
		}
		
		// Remaining doodles for this picture are the available count minus the ones already used.
		m_LeftDoodledCount.text = (m_DoodleInfo.ImageDoodleAvailableCount - m_DoodleInfo.ImageDoodledCount).ToString() ;

		// The active draw button and its count show only while a completion reward can be drawn;
		// otherwise the gray button replaces it.
		if (m_DoodleInfo.DrawCompletedRewardAvailableCount > 0)
		{
			m_DrawBtn.SetActive(true);
			m_DoodleTimesText.text = m_DoodleInfo.DrawCompletedRewardAvailableCount.ToString();
			m_GrayDrawBtn.SetActive(false);
		}
		else
		{
			m_DrawBtn.SetActive(false);
			m_GrayDrawBtn.SetActive(true);
		}
		
		// The mask covers the unpainted part: at 60%, its height is 0.4 of the cached full height.
		m_MarkPicImage.sizeDelta = new Vector2(m_MarkPicImage.sizeDelta.x, (1 - m_DoodleInfo.DoodleCompletedPercent * 0.01f) * m_MaskHight);
	}

	public void OnGetDoodleReward()
	{
		DrawDGActivityDoodleFinishRewardReq req = new DrawDGActivityDoodleFinishRewardReq();
		req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
		ClientNet.SendMessage(req);
	}

	public void OnGetDoodleRewardSuccess()
	{
		// Puts the gray button in place of the draw button.
		m_DrawBtn.SetActive(false);
		m_GrayDrawBtn.SetActive(true);
	}

	//点击涂鸦得到服务器消息，FinishDrawDoodle(type)
	public void OnDrawDoodle()
	{
		// Reads the image id fresh from MyDanceGroupData rather than from m_DoodleInfo.
		var DoodleInfo = MyDanceGroupData.s_MyDanceGroupData.GetDoodleInfoBody();
		DoodleDGActivityDoodleReq req = new DoodleDGActivityDoodleReq();
		req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
		req.DoodleImageId = DoodleInfo.DoodleImageId;
		req.PaintBrushType = m_PaintBrushType;
		ClientNet.SendMessage(req);
	}
	//买画笔
	public void OnUseBursh(GameObject obj)
	{
		// The daily completion cap is checked before the remaining doodle count, so its tip takes
		// precedence.
		if (m_DoodleInfo.MaxDailyDoodleCompleteTimes <= m_DoodleInfo.DailyDoodleCompleteTimes)
		{
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_ExceedMaxDailyDoodleCompleteTimes"), string.Empty));
			return;
		}

		if ((m_DoodleInfo.ImageDoodleAvailableCount - m_DoodleInfo.ImageDoodledCount) > 0)
		{
			// obj must carry both DoodleBrushType and ResourceItem. Its item id is a quick-buy id
			// whose config gives the bag item that is counted and named.
			var type = obj.GetComponent<DoodleBrushType>();
			ResourceItem ResourceInfo = obj.GetComponent<ResourceItem>();
			m_SelectBrushId = ResourceInfo.ItemId;
			int ItemCount = 0;
			string ResourceName;
			var config = GlobalFunc.GetStaticDataById<QuickGoods>(m_SelectBrushId);

			ItemCount = ItemBagLogic.Instance.GetItemCount(config.ItemId);
			ResourceName = GlobalFunc.GetStaticDataById<ItemStaticData>(config.ItemId).Name;

			// Without the item, the player is offered a purchase through OnClickBuy. With it, a
			// confirmation lists the rewards and the required amount and passes the brush type
			// component on to OnClickOk.
			if (ItemCount <= 0)
			{
				CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_PaintingTipNotHave", SystemTips.GetTipsContent(type.m_DoodleBrushType.ToString())), string.Empty), SystemTips.GetTipsContent("Item_BuyNowTip"), OnClickBuy, SystemTips.GetTipsContent("All_Cancel"), null);
			}
			else
			{
				string str = string.Empty;
				str += SystemTips.GetTipsContent("DG_PaintingTipAsk", ResourceName);
				str += "\n";
				str += SystemTips.GetTipsContent("DG_PaintingDoodleRip", ResourceInfo.ContributionCount.ToString(), ResourceInfo.ExploitAmount.ToString(), ResourceInfo.BoomAmount.ToString());
				str += "\n";
				str += SystemTips.GetTipsContent("DG_PaintingItemRequir", ResourceName);
				str += "*";
				str += ResourceInfo.RequirCount;

				CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(str, string.Empty), this.OnClickOk, type);
			}
		}
		else
		{
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_DoodleNoAvailableCount"), string.Empty));
		}
	}

    public void OnCloseDGDoodle()
    {
        this.gameObject.SetActive(false);
    }

	public void OnClickOk(object type)
	{
		// The state object is the DoodleBrushType component passed in by OnUseBursh; its brush
		// type and the cached image id make up the request.
		var DoodleBrushType = type as DoodleBrushType;
		DoodleDGActivityDoodleReq req = new DoodleDGActivityDoodleReq();
		req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
		req.DoodleImageId = m_DoodleInfo.DoodleImageId;
		req.PaintBrushType = DoodleBrushType.m_DoodleBrushType;
		ClientNet.SendMessage(req);
	}

	private void OnClickBuy()
	{
		// Opens quick buy for the brush last picked in OnUseBursh.
		CommonUI.Instance.QuickBuyControl.OnQuickBuy(m_SelectBrushId, EQuickBuyType.Normal);
		CommonUI.Instance.QuickBuyControl.ShowUI(null);
	}

	private void OnEnable()
	{
		// The listener is added only while the panel is enabled and removed in OnDisable, so brush
		// costs refresh when the bag changes while the panel is open.
		EventManager.AddL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnUpdateItemNtf);
	}

	private void OnDisable()
	{
		EventManager.RemoveL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnUpdateItemNtf);
		// Removes the brush's TweenPosition component, hides both effects and stops the effect
		// coroutine, so an interrupted animation does not carry over when the panel reopens.
		Destroy(m_PaintingEffObj.GetComponent<TweenPosition>());
		m_PaintingEffObj.SetActive(false);
		m_PaintedEffObj.SetActive(false);
		StopAllCoroutines();
	}

	private void OnUpdateItemNtf(List<GridItem> list)
	{
		RefreshBurshInfo();
	}
}
