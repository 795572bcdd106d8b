/*
 * Runs the exhibition hall window, which shows a dressed preview model next to either a boutique
 * suit view or an item list view. The top toggles pick the level (Legend or Epic) and the right
 * toggles pick the group type (Cloth or Ornaments). The boutique button switches between the two
 * views. The setters for level, group type, boutique mode and sex call Refresh, and most of them
 * also rebuild the preview through PrepareCreateBody. PrepareCreateBody destroys the old
 * GamePlayer, creates and dresses a new one, builds its body and points a UI camera at
 * m_ModelView. m_HasInit stays false until the first build, which runs on GameMain.maingame, has
 * finished; later rebuilds run on this window.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

// 各个换装模块之间的交互，保存，销毁等数据需要在这里完成
public class ExhibitionHallControl : UIWindow
{
	[SerializeField]
	private List<Toggle> m_TopToggles;

	[SerializeField]
	private List<Toggle> m_RightToggles;

	[SerializeField]
	private BoutiqueView m_BoutiqueView;

	[SerializeField]
	private ExhibitionView m_ExhibitionView;

	[SerializeField]
	private Transform m_TopLeftShowModel;

	[SerializeField]
	private Transform m_BottomRightShowModel;

	[SerializeField]
	private FittingZoom m_FittingZoom;

	[SerializeField]
	private RawImage m_ModelView;

	[SerializeField]
	private Button m_GirlButton;

	[SerializeField]
	private Button m_BoyButton;

	[SerializeField]
	private Button m_BoutiqueBtn;

	[SerializeField]
	private Image m_BoutiqueImg;

	[SerializeField]
	private Sprite[] m_BoutiqueSprites;

	private ESex mSex;

	/// <summary>
	/// The setter copies the sex into AuctionLogic, so that ExhibitionItem.OnClickAuctionTag opens
	/// the auction window for the sex shown here.
	/// </summary>
	private ESex m_Sex
	{
		get
		{
			return mSex;
		}

		set
		{
			mSex = value;
			AuctionLogic.Instance.m_ExhibitionHallSex = mSex;
		}
	}

	private EExhibitionLevel m_ExhibitionLevel;

	/// <summary>
	/// Until the first build has finished, only Refresh runs. After that, a non-None level reloads
	/// the suit ids; in boutique mode it also restarts the body build, because the shown suit
	/// depends on the level.
	/// </summary>
	private EExhibitionLevel ExhibitionLevel
	{
		get
		{
			return m_ExhibitionLevel;
		}
	
		set
		{
			m_ExhibitionLevel = value;
			if (m_HasInit)
			{
				if (m_BoutiqueState)
				{
					if (m_ExhibitionLevel != EExhibitionLevel.None)
					{
						SetBoutiqueIndex();
						// The previous build is stopped first, so that only one PrepareCreateBody
						// destroys and recreates m_Player at a time.
						if (m_PrepareCoroutin != null)
						{
							StopCoroutine(m_PrepareCoroutin);
						}
						m_PrepareCoroutin = StartCoroutine(PrepareCreateBody());
					}
				}
				else if (m_ExhibitionLevel != EExhibitionLevel.None)
				{
					SetBoutiqueIndex();
				}
			}

			Refresh();
		}
	}

	private EExhibitonGroupType m_GroupType;

	private EExhibitonGroupType GroupType
	{
		get
		{
			return m_GroupType;
		}

		set
		{
			m_GroupType = value;
			Refresh();
		}
	}

	private GamePlayer m_Player;

	private bool m_HasInit = false;

	private Coroutine m_ExhibitionCoroutin;

	private Coroutine m_PrepareCoroutin;

	private bool m_BoutiqueState;

	/// <summary>
	/// Sprite 0 marks boutique mode on and sprite 1 marks it off. The body is rebuilt because
	/// PrepareCreateBody dresses the model differently in each mode.
	/// </summary>
	private bool BoutiqueState
	{
		get
		{
			return m_BoutiqueState;
		}

		set
		{
			m_BoutiqueState = value;
			if (m_BoutiqueState)
			{
				m_BoutiqueImg.sprite = m_BoutiqueSprites[0];
			}
			else
			{
				m_BoutiqueImg.sprite = m_BoutiqueSprites[1];
			}

			RestartBody();
			Refresh();
		}
	}

	/// <summary>
	/// -1 means no suit is selected; GetGroup and PlayExhibitionAnimation treat it as nothing to
	/// show.
	/// </summary>
	private int m_BoutiqueIndex = -1;

	private List<int> m_BoutiqueIdList = new List<int>();

	public void OnClickBoutiquBtn()
	{
		BoutiqueState = !BoutiqueState;
	}

	/// <summary>
	/// In the world scene it hides this window and resets the world camera; elsewhere it shows the
	/// current scene's window through UIManager, passing UI_MomoMall.
	/// </summary>
	public void OnClickCloseBtn()
	{
		if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
		{
			UIManager.HideUI(EWndID.UI_Exhibition);
			WorldScene worldscene = MSceneBehaviour.Current.GetComponent<WorldScene>();
			if (worldscene != null)
			{
				worldscene.ResetCamera(EWndID.UI_World, true);
			}
		}
		else
		{
			UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_MomoMall);
		}
	}

	/// <summary>
	/// Only the toggle being switched on acts. Index 0 picks Legend, index 1 picks Epic, and any
	/// other index is ignored. The equality check keeps the setter from rebuilding the body again
	/// for the same level.
	/// </summary>
	public void OnClickTopToggle(Toggle toggle)
	{
		if (toggle.isOn)
		{
			int index = m_TopToggles.IndexOf(toggle);
			if (index == 0)
			{
				if (ExhibitionLevel != EExhibitionLevel.Legend)
				{
					ExhibitionLevel = EExhibitionLevel.Legend;
				}
			}
			else if (index == 1)
			{
				if (ExhibitionLevel != EExhibitionLevel.Epic)
				{
					ExhibitionLevel = EExhibitionLevel.Epic;
				}
			}
		}
	}


	/// <summary>
	/// Index 0 picks Cloth and index 1 picks Ornaments; this setter only refreshes the views and
	/// does not rebuild the body.
	/// </summary>
	public void OnClickRightToggle(Toggle toggle)
	{
		if (toggle.isOn)
		{
			int index = m_RightToggles.IndexOf(toggle);

			if (index == 0)
			{
				if (GroupType != EExhibitonGroupType.Cloth)
				{
					GroupType = EExhibitonGroupType.Cloth;
				}
			}
			else if (index == 1)
			{
				if (GroupType != EExhibitonGroupType.Ornaments)
				{
					GroupType = EExhibitonGroupType.Ornaments;
				}
			}
		}
	}

	/// <summary>
	/// 用于界面隐藏时还原商城试穿的card玩家
	/// </summary>
	public void OnReturnSaveEquiped()
	{
		// If the preview has the main player's sex, it takes the main player's attribute data and
		// re-inits cloth info. Otherwise it empties every slot from None up to Max and puts on the
		// default clothes for that sex. Either way the body is then rebuilt on this window.
		if (m_Player != null)
		{
		   
			if (m_Player.PlayerAttr.AttrData.Sex == GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
			{
				m_Player.PlayerAttr.AttrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
				m_Player.RoleFitting.InitClothInfo();
			}
			else
			{
				for(EItemType itemType = EItemType.None; itemType < EItemType.Max; itemType++)
				{
					m_Player.RoleFitting.ChangeCloth(itemType, null);
				}

				Dictionary<EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(m_Player.PlayerAttr.AttrData.Sex);
				foreach (var curEquip in defaultEquips)
				{
					ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(curEquip.Value);
					m_Player.RoleFitting.ChangeCloth(curEquip.Key, new ClothData(item));
				}
			}
			StartCoroutine(m_Player.RoleFitting.InitClothBody());
		}
	}

	/// <summary>
	/// Needs m_Player to exist, so it only works after a build has created the preview player.
	/// </summary>
	public bool IsOnCloth(ItemStaticData clothRes)
	{
		return m_Player.RoleFitting.IsOnCloth(new ClothData(clothRes));
	}

	/// <summary>
	/// The item type picks a try-on animation: hair, head, hat and face play 1; coat, suit, canes,
	/// wrist, hand and arm play 2; pants, shoes, shirt, sock, hip and leg play 3; wing, shoulder
	/// and pet play 4. Other types play no animation but are still tried on.
	/// </summary>
	public void OnTryOnCloth(ItemStaticData itemStaticData)
	{
		EItemType itemType = (EItemType)itemStaticData.Type;
		switch (itemType)
		{
			case EItemType.Cloth_Hair:
			case EItemType.Cloth_Head:
			case EItemType.Accessory_Hat:
			case EItemType.Accessory_Face:
				{
					PlayTryOnAnimation(1);
				}
				break;
			case EItemType.Cloth_Coat:
			case EItemType.Cloth_Suit:
			case EItemType.Accessory_LeftCane:
			case EItemType.Accessory_RightCane:
			case EItemType.Accessory_Wrist:
			case EItemType.Cloth_Hand:
			case EItemType.Accessory_Arm:
				{
					PlayTryOnAnimation(2);
				}
				break;
			case EItemType.Cloth_Pant:
			case EItemType.Cloth_Shoes:
			case EItemType.Surface_Shirt:
			case EItemType.Surface_Sock:
			case EItemType.Accessory_Hip:
			case EItemType.Accessory_Leg:
				{
					PlayTryOnAnimation(3);
				}
				break;
			case EItemType.Accessory_Wing:
			case EItemType.Accessory_Shoulder:
			case EItemType.Pet:
				{
					PlayTryOnAnimation(4);
				}
				break;
			default:
				break;
		}

		StartCoroutine(TryOnCloth(itemStaticData));
	}

	public void OnTryOffCloth(ItemStaticData itemStaticData)
	{
		StartCoroutine(TryOffCloth(itemStaticData));
	}

	/// <summary>
	/// 试穿服装组合
	/// </summary>
	/// <param name="list"></param>
	public void TryOnClothGroup(List<int> list)
	{
		// Changes only the outfit data: every slot is cleared, the sex's defaults are put on, and
		// each listed id is tried on over them. Ids with no static data are skipped. Callers build
		// the body afterwards.
		GamePlayer player = m_Player;
		if (player != null)
		{
			for (EItemType itemType = EItemType.None; itemType < EItemType.Max; itemType++)
			{
				player.RoleFitting.ChangeCloth(itemType, null);
			}

			Dictionary<EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(player.PlayerAttr.AttrData.Sex);
			foreach (var curEquip in defaultEquips)
			{
				ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(curEquip.Value);
				player.RoleFitting.ChangeCloth(curEquip.Key, new ClothData(item));
			}

			for (int i = 0; i < list.Count; i++)
			{
				ItemStaticData itemRes = GlobalFunc.GetStaticDataById<ItemStaticData>(list[i]);
				if (itemRes != null)
				{
					player.RoleFitting.TryOnClothLogic(new ClothData(itemRes));
				}
			}
		}
	}

	private IEnumerator TryOnCloth(ItemStaticData itemStaticData)
	{
		// Each step of the fitting enumerator takes one frame; the values it yields are not passed
		// on.
		IEnumerator itor = m_Player.RoleFitting.TryOnCloth(new ClothData(itemStaticData));
		while (itor.MoveNext())
		{
			yield return null;
		}
	}

	private IEnumerator TryOffCloth(ItemStaticData itemStaticData)
	{
		IEnumerator itor = m_Player.RoleFitting.TryOffCloth(new ClothData(itemStaticData));
		while (itor.MoveNext())
		{
			yield return null;
		}
	}

	protected override void PrepareToShow(object uiData)
	{
		// Clearing m_HasInit first means that setters run during setup do not start builds on this
		// window. The data is loaded before SetBoutiqueIndex reads it, and m_Sex is set before
		// InitAllUIControlState chooses which sex button to show.
		m_HasInit = false;
		ExhibitionData.Instance.Load();
		CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
		m_Sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
		InitAllUIControlState();
		SetBoutiqueIndex();
		m_PrepareCoroutin = GameMain.maingame.StartCoroutine(CreateRole());
		Refresh();
	}

	protected override void AlreadyHide()
	{
		// Both coroutines are stopped on GameMain.maingame. After that the preview player is
		// destroyed, the render texture is dropped and both views are hidden.
		if (m_PrepareCoroutin != null)
		{
			GameMain.maingame.StopCoroutine(m_PrepareCoroutin);
		}
		if (m_ExhibitionCoroutin != null)
		{
			GameMain.maingame.StopCoroutine(m_ExhibitionCoroutin);
		}

		if (m_Player != null)
		{
			GamePlayer.DestoryPlayer(m_Player);
		}
		m_ModelView.texture = null;
		m_BoutiqueView.HideView();
		m_ExhibitionView.HideView();
		CancelInvoke();
		AnimationLoader.ReleaseExhibitionAni();
		CommonUI.Instance.ItemDetailView.Free();
	}

	// 试穿的逻辑数据
	private GamePlayer CreatePlayerLogicData(ESex sex)
	{
		// Creates a player with the sex's default clothes applied through TryOnClothLogic; no body
		// is built here.
		GamePlayer player = null;
		PlayerAttrData data = new PlayerAttrData();
		data.Sex = sex;
		player = GamePlayer.CreatePlayer(data, false);

		Dictionary<EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(sex);
		foreach (var curEquip in defaultEquips)
		{
			ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(curEquip.Value);
			player.RoleFitting.TryOnClothLogic(item);
		}

		return player;
	}

	public void OnClickNextSuitBtn()
	{
		// The index wraps forward: with 3 ids, 2 becomes 3 and then 0. With an empty list, -1
		// becomes 0, and GetGroup still returns null because the count is 0.
		m_BoutiqueIndex++;  //NOTE:这个m_BoutiqueIndex可能出现-1的情况 这里够容错

		if (m_BoutiqueIndex >= m_BoutiqueIdList.Count)
		{
			m_BoutiqueIndex = 0;
		}

		if (m_HasInit)
		{
			if (m_PrepareCoroutin != null)
			{
				StopCoroutine(m_PrepareCoroutin);
			}

			m_PrepareCoroutin = StartCoroutine(PrepareCreateBody());
		}

		Refresh();
	}

	public void OnClickPreSuitBtn()
	{
		// The index wraps backward: 0 becomes -1 and then Count-1. With an empty list the index
		// stays at -1.
		m_BoutiqueIndex--;  //NOTE:这个m_BoutiqueIndex可能出现-1的情况 这里够容错

		if (m_BoutiqueIndex < 0)
		{
			m_BoutiqueIndex = m_BoutiqueIdList.Count - 1;
		}

		if (m_HasInit)
		{
			if (m_PrepareCoroutin != null)
			{
				StopCoroutine(m_PrepareCoroutin);
			}

			m_PrepareCoroutin = StartCoroutine(PrepareCreateBody());
		}

		Refresh();
	}

	public void OnClickGirlButton()
	{
		// Any pending invokes and the current animation are stopped. The boy button is shown so
		// the user can switch back, and the model view stays hidden until the rebuild for female
		// finishes.
		CancelInvoke();
		m_Player.RoleAni.Stop();
		m_BoyButton.gameObject.SetActive(true);
		m_GirlButton.gameObject.SetActive(false);
		m_Sex = ESex.Female;

		SetBoutiqueIndex();

		m_ModelView.gameObject.SetActive(false);

		RestartBody();

		Refresh();
	}

	public void OnClickBoyButton()
	{
		// This mirrors OnClickGirlButton for male.
		CancelInvoke();
		m_Player.RoleAni.Stop();
		m_BoyButton.gameObject.SetActive(false);
		m_GirlButton.gameObject.SetActive(true);
		m_Sex = ESex.Male;

		SetBoutiqueIndex();

		m_ModelView.gameObject.SetActive(false);

		RestartBody();

		Refresh();
	}

	/// <summary>
	/// Abandons a half-built body and builds it again: on this window once it is set up, else the
	/// first build on GameMain.
	/// </summary>
	private void RestartBody()
	{
		if (m_PrepareCoroutin != null)
		{
			// m_HasInit shows which object started the running build: CreateRole runs on
			// GameMain.maingame, and later builds run on this window.
			if (m_HasInit)
			{
				StopCoroutine(m_PrepareCoroutin);
			}
			else
			{
				GameMain.maingame.StopCoroutine(m_PrepareCoroutin);
			}
		}

		m_PrepareCoroutin = m_HasInit ? StartCoroutine(PrepareCreateBody()) : GameMain.maingame.StartCoroutine(CreateRole());
	}

	/// <summary>
	/// m_HasInit is set only after the whole first build has run. If the build is stopped before
	/// then, it stays false and RestartBody starts CreateRole again.
	/// </summary>
	private IEnumerator CreateRole()
	{
		m_ModelView.gameObject.SetActive(false);
		IEnumerator itor = null;

		m_ModelView.gameObject.SetActive(false);
		itor = PrepareCreateBody();
		while (itor.MoveNext())
		{
			yield return null;
		}

		m_HasInit = true;
	}

	private void CreateUICamera(GamePlayer player)
	{
		// The camera frames the area between the two marker transforms at the size of
		// m_ModelView's rect, and its target texture is shown in the raw image.
		Vector2 renderSizeDelta = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
		Camera tempCamera = player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, renderSizeDelta);
		m_FittingZoom.TargetPlayer = player;
		m_ModelView.texture = tempCamera.targetTexture;
	}

	private void SetBoutiqueIndex()
	{
		// Suit buttons are enabled only when there are at least two ids. The start index is random
		// in [0, Count): with 3 ids it is 0, 1 or 2. A null list gives -1.
		m_BoutiqueIdList.Clear();
		var idList = ExhibitionData.Instance.GetBoutiqueIdList(m_Sex, m_ExhibitionLevel);
		m_BoutiqueView.SetSuitBtnState(idList != null && idList.Count > 1);
		if (idList != null)
		{
			m_BoutiqueIdList.AddRange(idList);
			m_BoutiqueIndex = Random.Range(0, m_BoutiqueIdList.Count);
		}
		else
		{
			m_BoutiqueIndex = -1;
		}
	}

	private BoutiqueGroup GetGroup()
	{
		// Returns null when no suit is selected. Otherwise it parses the suit, rare-part and
		// colour-ornament strings of the selected record into id lists.
		if (m_BoutiqueIndex < 0 || m_BoutiqueIdList.Count <= 0)
		{
			return null;
		}

		var boutique = ExhibitionData.Instance.GetBoutiqueById(m_BoutiqueIdList[m_BoutiqueIndex]);
		BoutiqueGroup group = new BoutiqueGroup();
		group.SuitList = ExhibitionData.Instance.ParseEquipString(boutique.DreamSuit);
		group.RarePartList = ExhibitionData.Instance.ParseEquipString(boutique.RarePart);
		group.ColorOrmtList = ExhibitionData.Instance.ParseEquipString(boutique.ColorOrmt);
		return group;
	}

	private void Refresh()
	{
		// Nothing is shown until both a group type and a level are set. After that, exactly one of
		// the two views is visible.
		if (m_GroupType == EExhibitonGroupType.None || m_ExhibitionLevel == EExhibitionLevel.None)
		{
			return;
		}

		if (m_BoutiqueState)
		{
			var group = GetGroup();
			m_BoutiqueView.ShowView(group, m_ExhibitionLevel);
			m_ExhibitionView.HideView();
		}
		else
		{
			m_BoutiqueView.HideView();
			m_ExhibitionView.ShowView(m_Sex, m_ExhibitionLevel, m_GroupType);
		}
	}

	private void InitAllUIControlState()
	{
		m_TopToggles[0].isOn = true;
		m_TopToggles[1].isOn = false;

		m_RightToggles[0].isOn = true;
		m_RightToggles[1].isOn = false;

		// The field is written directly rather than through BoutiqueState, so opening the window
		// does not rebuild the body or refresh here. The button for the other sex is shown.
		m_BoutiqueState = true;
		m_BoutiqueImg.sprite = m_BoutiqueSprites[0];

		m_BoyButton.gameObject.SetActive(m_Sex == ESex.Female);
		m_GirlButton.gameObject.SetActive(m_Sex == ESex.Male);
	}

	private IEnumerator PrepareCreateBody()
	{
		// The model view stays hidden until the camera is attached at the end, so a half-built
		// model is never shown.
		m_ModelView.gameObject.SetActive(false);
		if (m_Player != null)
		{
			m_Player.DestroyUICamera();
			GamePlayer.DestoryPlayer(m_Player);
			m_Player = null;
		}

		// In boutique mode a fresh player of m_Sex gets the selected suit over the defaults. If no
		// suit is selected, TryOnClothGroup is skipped, so no default clothes are applied either.
		if (BoutiqueState)
		{
			var data = new PlayerAttrData();
			data.Sex = m_Sex;
			m_Player = GamePlayer.CreatePlayer(data, false);
			var group = GetGroup();

			List<int> totalList = new List<int>();
			if (group != null)
			{
				totalList.AddRange(group.SuitList);
				totalList.AddRange(group.RarePartList);
				totalList.AddRange(group.ColorOrmtList);

				TryOnClothGroup(totalList);
			}

			IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
			while (itor.MoveNext())
			{
				yield return null;
			}

			PlayExhibitionAnimation();
		}
		else
		{
			// Outside boutique mode, the main player's own attribute data is used when the sexes
			// match; otherwise a fresh player with default clothes is used. Try-on animation
			// controller 0 is then loaded for it.
			if (m_Sex == GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
			{
				var data = GamePlayer.MainPlayer.PlayerAttr.AttrData;
				m_Player = GamePlayer.CreatePlayer(data, false);
			}
			else
			{
				var data = new PlayerAttrData();
				data.Sex = m_Sex;
				m_Player = GamePlayer.CreatePlayer(data, false);

				Dictionary<EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(m_Sex);
				foreach (var curEquip in defaultEquips)
				{
					ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(curEquip.Value);
					m_Player.RoleFitting.ChangeCloth(curEquip.Key, new ClothData(item));
				}
			}

			IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
			while (itor.MoveNext())
			{
				yield return null;
			}

			itor = PlayerAniData.Instance.LoadMallTryOnController(m_Player, 0);
			while (itor.MoveNext())
			{
				yield return null;
			}
		}

		CreateUICamera(m_Player);

		m_ModelView.gameObject.SetActive(true);
	}

	private void PlayTryOnAnimation(int id)
	{
		// Only ids 1 to 4 exist; any other id is logged and nothing is played.
		if (id >= 1 && id <= 4)
		{
			m_Player.RoleAni.PlayerMallTryOnAni(m_Player.PlayerAttr.AttrData.IsBoy(), id);
		}
		else
		{
			GlobalFunc.LogError("tryon error   animationId:" + id);
		}
	}

	private void PlayExhibitionAnimation()
	{
		// The animation id comes from the selected boutique record and must be 1 to 4. It runs on
		// GameMain.maingame, where AlreadyHide stops it.
		CancelInvoke();
		if (m_BoutiqueIndex < 0 || m_BoutiqueIndex >= m_BoutiqueIdList.Count)
		{
			return;
		}

		var boutique = ExhibitionData.Instance.GetBoutiqueById(m_BoutiqueIdList[m_BoutiqueIndex]);
		int id = boutique.AnimationId;
		if (id < 1 || id > 4)
		{
			GlobalFunc.LogError("animation id is error" + id);
			return;
		}

		if (m_ExhibitionCoroutin != null)
		{
			GameMain.maingame.StopCoroutine(m_ExhibitionCoroutin);
		}

		m_ExhibitionCoroutin = GameMain.maingame.StartCoroutine(m_Player.RoleAni.PlayExhibitionAnimation(id));
	}
}
