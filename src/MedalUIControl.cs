/*
 * Drives the medal panel: a row of type tabs, a list of the medals of the chosen type, and eight
 * head slots holding the medals picked for display. Start builds the tabs first and then the head
 * slots, and the head step ends by switching the All tab on, which runs OnTypeTabChangeValue.
 * Clicks on NewMedalItem cells come back through OnClickItem, which moves ids between the list and
 * the head slots only on this screen. A request is sent only from OnClickOkButton, with the head
 * slot ids. Head slots and list items are reused on each OnEnable and tab change instead of being
 * rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using ProtoBuf;
using StaticData;

public class MedalUIControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_MyMediaTypeTabPrefab;      //成就栏类型以及类型里的成就
    [SerializeField]
    private GameObject m_SystemInfoPreb;
    [SerializeField]
    private GameObject m_MedalInfoViewPrefab;
    [SerializeField]
    private ToggleGroup m_MyMediaTypeTabToggleGroup;
    [SerializeField]
    private Transform m_MyMediaItemsParent;         //成就栏类型里的细节
    [SerializeField]
    private Transform m_HeadMediaItemsParent;       //头部成就栏的细节
    [SerializeField]
    private GameObject m_MedalItemPrefab;           //成就的细节
    [SerializeField]
    private Sprite[] m_MedalTypeNames;              //成就类型的名称图片

    private Dictionary<int, Toggle> m_MedalTypeToggles;     //成就类型类型

    private EMedalType m_CurrentType;                   //当前成就栏类型
    private bool m_Inited;                              //是否已经初始化了

    private SystemIntro m_SystemIntro;                  //提示界面
    private MedalInfoView m_MedalInfoView;              //查看信息界面

    private List<NewMedalItem> headMedals = new List<NewMedalItem>();                  //头部成就列表
    private List<NewMedalItem> haveMedals = new List<NewMedalItem>();                  //成就列表

	/// <summary>
	/// Created on first use from m_SystemInfoPreb as a sibling of this panel under the same parent;
	/// zero anchored position and zero sizeDelta make its rect match its anchors.
	/// </summary>
	private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject tipsObj = Instantiate(m_SystemInfoPreb);
                tipsObj.transform.SetParent(transform.parent);
                tipsObj.transform.localPosition = Vector3.zero;
                tipsObj.transform.localScale = Vector3.one;

                RectTransform r = tipsObj.GetComponent<RectTransform>();
                r.anchoredPosition3D = Vector3.zero;
                r.sizeDelta = Vector2.zero;
                m_SystemIntro = tipsObj.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Built the same way as SystemIntro, from m_MedalInfoViewPrefab, and kept for later calls.
    /// </summary>
    private MedalInfoView MedalInfo
    {
        get
        {
            if (m_MedalInfoView == null)
            {
                GameObject MedalInfoObj = Instantiate(m_MedalInfoViewPrefab);
                MedalInfoObj.transform.SetParent(transform.parent);
                MedalInfoObj.transform.localPosition = Vector3.zero;
                MedalInfoObj.transform.localScale = Vector3.one;

                RectTransform r = MedalInfoObj.GetComponent<RectTransform>();
                r.anchoredPosition3D = Vector3.zero;
                r.sizeDelta = Vector2.zero;
                m_MedalInfoView = MedalInfoObj.GetComponent<MedalInfoView>();
            }
            return m_MedalInfoView;
        }
    }

    /// <summary>
    /// InitTypeTabToggles must run first, because InitHeadMedals ends by switching on a toggle
    /// taken from m_MedalTypeToggles.
    /// </summary>
    void Start()
    {
        InitTypeTabToggles();//实例化成就类型
        InitHeadMedals();//实例化头部成就

        m_Inited = true;
    }

    /// <summary>
    /// On the first enable OnEnable runs before Start, so m_Inited limits this refresh to later
    /// enables, when the head slots already exist.
    /// </summary>
    void OnEnable()
    {
        if (m_Inited)
        {
            List<int> HeadMedalIds = AchievementLogic.Instance.GetHeadMedalIDs();
            // Head slot i shows head id i, so the loop expects no more ids than the eight slots
            // built in InitHeadMedals. Slots past the id count are cleared; for example, three ids
            // leave slots 3 to 7 empty with id -1.
            for (int i = 0; i < HeadMedalIds.Count; i++)
            {
                headMedals[i].Init(HeadMedalIds[i]);
            }
            for (int i = HeadMedalIds.Count; i < headMedals.Count; i++)
            {
                headMedals[i].SetViewVisible(false);
            }
            // The list is refreshed only once a type has been chosen through a tab.
            if (m_CurrentType != default(EMedalType))
            {
                ShowTypeItems();
            }
        }
    }

    /// <summary>
    /// 实例化头部成就
    /// </summary>
    private void InitHeadMedals()
    {
        NewMedalItem item;
        List<int> HeadMedalIds = AchievementLogic.Instance.GetHeadMedalIDs();
        // Eight head slots are always built; a slot without an id gets Init(-1) and so stays
        // empty.
        int Count = 8;
        for (int i = 0; i < Count; i++)
        {
            GameObject obj = Instantiate(m_MedalItemPrefab);
            obj.transform.SetParent(m_HeadMediaItemsParent);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            item = obj.GetComponent<NewMedalItem>();
            item.SetType(EMedalViewType.Head);
            if (i < HeadMedalIds.Count)
            {
                item.Init(HeadMedalIds[i]);
            }
            else
            {
                item.Init(-1);
            }
            item.SetCotrol(this);
            headMedals.Add(item);
        }
        // Turning this toggle on fires OnTypeTabChangeValue through the listener added in
        // InitTypeTabToggles.
        m_MedalTypeToggles[(int)EMedalType.All].isOn = true;
    }

    /// <summary>
    /// 实例化成就类型标签
    /// </summary>
    private void InitTypeTabToggles()
    {
        m_MedalTypeToggles = new Dictionary<int, Toggle>();
        Toggle toggle;
        Image image;
        // Tabs are created in this order, and each one is keyed in m_MedalTypeToggles by its type
        // value, so that OnTypeTabChangeValue can map a toggle back to its type.
        int[] types = { (int)EMedalType.All, (int)EMedalType.Tiaowu, (int)EMedalType.Qita, (int)EMedalType.Miyou, (int)EMedalType.Wutuan };
        for (int i = 0; i < types.Length; i++)
        {
            GameObject obj = Instantiate(m_MyMediaTypeTabPrefab);
            obj.transform.SetParent(m_MyMediaTypeTabToggleGroup.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            toggle = obj.GetComponent<Toggle>();
            m_MedalTypeToggles.Add(types[i], toggle);
            toggle.group = m_MyMediaTypeTabToggleGroup;
            toggle.onValueChanged.AddListener(OnTypeTabChangeValue);
            // Each tab prefab needs a child named Name that holds an Image for the type title.
            image = toggle.transform.FindChild("Name").GetComponent<Image>();
            image.sprite = GetSpriteByType((EMedalType)types[i]);
            image.SetNativeSize();
        }

    }

    /// <summary>
    /// 通过成就的类型获得成就类型的名称图片
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private Sprite GetSpriteByType(EMedalType type)
    {
        string SpriteName = string.Empty;
        Sprite sprite = null;
        int i;

        switch (type)
        {
            case EMedalType.All:
                SpriteName = "wenzi_qb";
                break;
            case EMedalType.Miyou:
                SpriteName = "wenzi_my";
                break;
            case EMedalType.Qita:
                SpriteName = "wenzi_qt";
                break;
            case EMedalType.Tiaowu:
                SpriteName = "wenzi_tw";
                break;
            case EMedalType.Wutuan:
                SpriteName = "wenzi_wt";
                break;
            default:
                break;
        }
        // Matching is by sprite asset name; when no entry matches, or the type has no case above,
        // the method returns null.
        for (i = 0; i < m_MedalTypeNames.Length; i++)
        {
            if (m_MedalTypeNames[i].name == SpriteName)
            {
                sprite = m_MedalTypeNames[i];
                break;
            }
        }
        return sprite;
    }

    /// <summary>
    /// 激活的成就类型标签改变
    /// </summary>
    /// <param name="b"></param>
    private void OnTypeTabChangeValue(bool b)
    {
        // Only the toggle that turned on acts here; the one turning off in the same group also
        // calls here, with false, and is ignored.
        if (b)
        {
            // The group's first active toggle is taken as the selected one and looked up by value
            // in m_MedalTypeToggles to get its type key; the key stays 0 when nothing matched, and
            // then nothing changes.
            IEnumerator<Toggle> ien = m_MyMediaTypeTabToggleGroup.ActiveToggles().GetEnumerator();
            ien.MoveNext();
            Toggle toggle = ien.Current;
            int key = 0;
            List<int> list = new List<int>(m_MedalTypeToggles.Keys);
            for (int i = 0; i < list.Count; i++)
            {
                if (m_MedalTypeToggles[list[i]] == toggle)
                {
                    key = list[i];
                    break;
                }
            }
            if (key == 0)
            {
                return;
            }
            // Choosing the current type again does not rebuild the list.
            if (m_CurrentType != (EMedalType)key)
            {
                m_CurrentType = (EMedalType)key;

                ShowTypeItems();
            }
        }
    }

    /// <summary>
    /// 显示成就
    /// </summary>
    private void ShowTypeItems()
    {
        // Child i of m_MyMediaItemsParent and haveMedals[i] are the same item, because both are
        // added together below. All children are hidden first, and then the first medalCount are
        // shown again. Example: with 3 children and 5 medals, items 0 to 2 are reused and items 3
        // and 4 are created.
        int TransCount = m_MyMediaItemsParent.childCount;          //子类个数
        for (int i = 0; i < TransCount; i++)                        //子类全部设置为非激活状态
        {
            m_MyMediaItemsParent.GetChild(i).gameObject.SetActive(false);
        }

        NewMedalItem item;
        List<MedalConf> medals = AchievementLogic.Instance.GetMedalsByType((int)m_CurrentType);
        int medalCount = medals.Count;
        if (medalCount <= TransCount)   //子类个数大于等于成就个数
        {
            for (int i = 0; i < medalCount; i++)
            {
                m_MyMediaItemsParent.GetChild(i).gameObject.SetActive(true);
                SetHaveItem(i, medals[i].Id);
            }
        }
        else
        {
            for (int i = 0; i < TransCount; i++)
            {
                m_MyMediaItemsParent.GetChild(i).gameObject.SetActive(true);
                SetHaveItem(i, medals[i].Id);
            }
            for (int i = TransCount; i < medalCount; i++)
            {
                GameObject obj = Instantiate(m_MedalItemPrefab);
                obj.transform.SetParent(m_MyMediaItemsParent);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                item = obj.GetComponent<NewMedalItem>();
                item.SetCotrol(this);
                item.SetType(EMedalViewType.Have);
                haveMedals.Add(item);
                SetHaveItem(i, medals[i].Id);
            }
        }
    }
    /// <summary>
    /// The list item is marked selected when its id is among the head ids that AchievementLogic
    /// reports, not the head slots as changed on this screen since.
    /// </summary>
    private void SetHaveItem(int idx,int medalID)
    {
        haveMedals[idx].Init(medalID);
        List<int> HeadMedalIds = AchievementLogic.Instance.GetHeadMedalIDs();
        if (HeadMedalIds.Contains(medalID))
        {
            haveMedals[idx].Equip(medalID);
        }
        else
        {
            haveMedals[idx].UnEquip();
        }
    }

    /// <summary>
    /// A click on a list item tries to put the medal in a head slot; a click on a head slot takes
    /// the medal out.
    /// </summary>
    public void OnClickItem(NewMedalItem item)
    {
        switch (item.haveType)
        {
            case EMedalViewType.Have:
                Equip(item);
                break;
            case EMedalViewType.Head:
                UnEquip(item);
                break;
        }
    }
    /// <summary>
    /// Scans the head slots in order. An id already present stops the scan with no change, and the
    /// first empty slot (-1) takes the medal and marks the list item selected. The full-slots tip
    /// shows only when no slot matched in either way. Because UnEquip keeps filled slots ahead of
    /// empty ones, a duplicate is found before the first empty slot.
    /// </summary>
    private void Equip(NewMedalItem item)
    {
        bool canEquip = true;
        for (int i = 0; i < headMedals.Count; i++)
        {
            if (headMedals[i].m_id == item.m_id)
            {
                canEquip = false;
                break;
            }
            if (headMedals[i].m_id == -1)
            {
                canEquip = false;
                item.Equip(item.m_id);
                headMedals[i].Equip(item.m_id);
                break;
            }
        }
        if (canEquip)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Medal_HeadFull"), true);
        }
        
    }
    /// <summary>
    /// 卸下头部成就
    /// </summary>
    /// <param name="item"></param>
    private void UnEquip(NewMedalItem item)
    {
        // Clears the selection mark on the list item with this id, empties the clicked head slot,
        // then shifts later slots left to close the gap. Example: slots 5, 7, 9, -1 with 7 removed
        // become 5, -1, 9, -1; berginIdx is 1 and needMove holds 9, so slot 2 is emptied and slot
        // 1 gets 9, giving 5, 9, -1, -1.
        int i;
        for (i = 0; i < haveMedals.Count; i++)
        {
            if (haveMedals[i].m_id == item.m_id)
            {
                haveMedals[i].UnEquip();
                break;
            }
        }
        item.UnEquip();
        List<int> needMove = new List<int>();
        int berginIdx = -1;
        for (i = 0; i < headMedals.Count; i++)
        {
            if (headMedals[i].m_id == -1&&berginIdx==-1)
            {
                berginIdx = i;
            }
            else if (berginIdx != -1 && headMedals[i].m_id!=-1)
            {
                needMove.Add(headMedals[i].m_id);
                headMedals[i].UnEquip();
            }
        }
        // No empty slot, or no filled slot after the first empty one, means the slots are already
        // packed.
        if (berginIdx == -1)
        {
            return;
        }
        if (needMove.Count == 0)
        {
            return;
        }
        int moveIdx = 0;
        for (i = berginIdx; i < headMedals.Count; i++)
        {
            if (moveIdx < needMove.Count)
            {
                headMedals[i].Equip(needMove[moveIdx]);
            }
            moveIdx++;
        }
        
    }

    /// <summary>
    /// 小问号按钮被点击
    /// </summary>
    public void OnClickTipButton()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("Medal_Info"));
    }

    /// <summary>
    /// 根据id显示成就(详情按钮被点击)
    /// </summary>
    /// <param name="medalID"></param>
    public void ShowItemInfo(int medalID)
    {
        MedalConf medal = AchievementLogic.Instance.GetMedalConfById(medalID);
        // The info view takes an array, so here it gets a one-element array holding this medal's
        // config.
        MedalInfo.ShowItems(new MedalConf[] { medal });
    }

    /// <summary>
    /// 确认头部成就
    /// </summary>
    public void OnClickOkButton()
    {
        // Empty slots are skipped. idi carries the ids to send and ids holds their text form,
        // joined with '|': head ids 5 and 9 give "5|9". That string is compared with the player's
        // stored Medal string, so an unchanged set sends no request.
        List<string> ids = new List<string>();
        List<int> idi = new List<int>();
        for (int i = 0; i < headMedals.Count; i++)
        {
            if (headMedals[i].m_id != -1)
            {
                idi.Add(headMedals[i].m_id);
                ids.Add(headMedals[i].m_id.ToString());
            }
        }
        string _ids = string.Join("|", ids.ToArray());
        if (LoginLogic.loginLogic.m_MainPlayerAttr.Medal == _ids)
        {
            return;
        }
        PlayerUpdateMedalReq _req = new PlayerUpdateMedalReq();
        _req.medal_list = idi;
        ClientNet.SendMessage(_req);

    }
}
