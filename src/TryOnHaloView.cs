/*
 * Lists halos for one resource type in pages of six, with a row of tag toggles that choose the
 * category shown. ShowView builds the tags for a resource type from BuildData. ChangeTag and the
 * page buttons call RefreshPage, which picks one halo per goods type based on what the bag holds.
 * Selecting a halo asks BuildUIControl to try it on the preview, show the gorgeous gain and set
 * the level toggles, and a production response advances the selected item to its next level. Tag
 * items are pooled under a cache parent rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine.UI;

public class TryOnHaloView : MonoBehaviour {
    [SerializeField]
    HaloUIItem[] m_HaloUIItems;
    [SerializeField]
    PageScrollRect m_ScrollRect;
    [SerializeField]
    Button[] m_PageBtns;
    [SerializeField]
    HalosBuildBox m_HalosBuildBox;
    [SerializeField]
    Text m_PageText;
    [SerializeField]
    BuildUIControl m_UIControl;
    [SerializeField]
    GameObject m_TagItemPre;
    [SerializeField]
    Transform m_TagParent;
    [SerializeField]
    Transform m_CatchTagParent;

    List<ProduceTagItem> m_TagItemList = new List<ProduceTagItem>();
    List<ProduceTagItem> m_CatchItemList = new List<ProduceTagItem>();

    /// <summary>
    /// Pages are 1-based; m_TotolPage is recomputed on every RefreshPage and is at least 1.
    /// </summary>
    int m_CurPage = 1;
    int m_TotolPage = 1;
    int m_ResType;
    /// <summary>
    /// m_HaloUIItems needs at least this many entries, since RefreshPage fills slots 0 to
    /// ItemCountPerPage - 1.
    /// </summary>
    int ItemCountPerPage = 6;

    /// <summary>
    /// Halo last chosen in SelectHaloItem; OnProduceHalosRsp does nothing while it is null.
    /// </summary>
    HaloUIItem m_HalosItem;
    /// <summary>
    /// -1 means no tag, so the first ChangeTag after HideView always refreshes.
    /// </summary>
    int m_CurTagType = -1;

    public void OnProduceHalosRsp() {
        if (m_HalosItem == null) {
            return;
        }
        ProduceItemConf item = m_HalosItem.Conf;
        // Looks up the same tag and goods type one level higher; e.g. a level 3 halo with no level
        // 4 entry gets the max tag, since 3 + 1 > 3.
        int itemId = BuildData.Instance.GetItemIdByHalosTypeAndLevel(item.TagType, item.GoodsType, item.GoodsLevel + 1);
        ProduceItemConf newItem = BuildData.Instance.GetHalosConfById(itemId);
        if (newItem != null) {
            m_HalosItem.Init(newItem);
        }
        if (newItem == null && item.GoodsLevel + 1 > 3) {
            m_HalosItem.SetMaxTag(true);
        }
        m_HalosItem.ChangeHightLightState(-1);
        m_UIControl.SetLevelToggle(null);
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Build_BuildHalosSuccess")));
    }

    public void OpenBuildBox(ProduceItemConf conf) {
        m_HalosBuildBox.ShowView(conf);
    }

    public void OnTryOffCloth(ItemStaticData data) {
        m_UIControl.OnTryOffCloth(data);
    }

    /// <summary>
    /// The gorgeous gain is 0 if the halo is already owned, the halo's own gorgeous value at level
    /// 1, and otherwise the positive difference to the level below, e.g. 120 against 80 gives 40; a
    /// missing entry or no increase leaves 0.
    /// </summary>
    public void SelectHaloItem(HaloUIItem uiItem) {
        int gorgeousUpValue = 0;
        if (ItemBagLogic.Instance.GetItemCount(uiItem.Conf.ItemId) > 0) {
            gorgeousUpValue = 0;
        } else {  //StaticData.ProduceItemConf.GoodsLevel==1时。说明是级别最低的光环
            if (uiItem.Conf.GoodsLevel == 1) {
                HalosGorgeousConf lowestHaloInfo = BuildLogic.Instance.GetHaloCorgeousByItemId(uiItem.Conf.ItemId);
                gorgeousUpValue = lowestHaloInfo == null ? 0 : lowestHaloInfo.Gorgeous;
            } else {

                int fomerHaloId = BuildData.Instance.GetItemIdByHalosTypeAndLevel(uiItem.Conf.TagType, uiItem.Conf.GoodsType, uiItem.Conf.GoodsLevel - 1);
                //点击在激活列表中的光环之前的光环的等级的时候，获取新旧光环的华丽度服务器值，相减，反馈衣橱光环上
                HalosGorgeousConf curHaloInfo = BuildLogic.Instance.GetHaloCorgeousByItemId(uiItem.Conf.ItemId);
                HalosGorgeousConf fomerHaloInfo = BuildLogic.Instance.GetHaloCorgeousByItemId(fomerHaloId);
                if ((curHaloInfo != null) && (fomerHaloInfo != null) && curHaloInfo.Gorgeous > fomerHaloInfo.Gorgeous) {
                    gorgeousUpValue = curHaloInfo.Gorgeous - fomerHaloInfo.Gorgeous;
                }
            }


        }
        m_UIControl.SetGorgeousUpValue(gorgeousUpValue);
        m_HalosItem = uiItem;
        m_UIControl.OnTryOnCloth(uiItem.ItemStaticData);
        m_UIControl.SetLevelToggle(uiItem.Conf);
        UpdateGoodsHightLightState(uiItem.Conf.ItemId);
    }

    public void UpdateGoodsHightLightState(int id) {
        for (int i = 0; i < m_HaloUIItems.Length; i++) {
            m_HaloUIItems[i].ChangeHightLightState(id);
        }
    }

    public void OnClickPrePageBtn() {
        if (m_CurPage > 1) {
            m_CurPage--;
            RefreshPage();
        }
    }

    public void OnClickNextPageBtn() {
        if (m_CurPage < m_TotolPage) {
            m_CurPage++;
            RefreshPage();
        }
    }


    /// <summary>
    /// Rebuilds tags only when the resource type changes; HideView resets the type to -1 so the
    /// next show always rebuilds.
    /// </summary>
    public void ShowView(int resType) {
        if (m_ResType != resType) {
            m_ResType = resType;
            InitTag();
            gameObject.SetActive(true);
        }
    }

    public void ChangeTag(int tagType) {
        if (m_CurTagType != tagType) {
            m_CurTagType = tagType;
            // A new tag starts on page 1.
            m_CurPage = 1;
            RefreshPage();
        }
    }

    public void HideView() {
        m_ResType = -1;
        m_CurTagType = -1;
        UnAcitveAllTagItem();
        HideAllItems();
        gameObject.SetActive(false);
    }

    #region 标签
    /// <summary>
    /// Tags are added in ascending key order and only when OnOff is above 0. The first tag's toggle
    /// is then switched on with the parent inactive, so the group ends with that one selected.
    /// </summary>
    void InitTag() {
        UnAcitveAllTagItem();
        Dictionary<int, Dictionary<int, ProduceTypeConf>> resTagDic = BuildData.Instance.ResToTagDic;
        if (resTagDic.ContainsKey(m_ResType)) {
            Dictionary<int, ProduceTypeConf> tagDic = resTagDic[m_ResType];
            List<int> tagKeyList = new List<int>(tagDic.Keys);
            tagKeyList.Sort((int a1, int a2) => {
                return a1 - a2;
            });
            for (int i = 0; i < tagKeyList.Count; i++) {
                if (tagDic[tagKeyList[i]].OnOff > 0) {
                    ProduceTagItem item = CreateTagItem();
                    item.Init(tagKeyList[i], this);
                }
            }
        }
        if (m_TagItemList.Count > 0) {
            m_TagParent.gameObject.SetActive(false);
            for (int i = 0; i < m_TagItemList.Count; i++) {
                m_TagItemList[i].gameObject.GetComponent<Toggle>().isOn = false;
            }
            m_TagItemList[0].gameObject.GetComponent<Toggle>().isOn = true;
            m_TagParent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Moves every shown tag under the cache parent and into the cache list for reuse by
    /// CreateTagItem.
    /// </summary>
    void UnAcitveAllTagItem() {
        for (int i = 0; i < m_TagItemList.Count; i++) {
            m_TagItemList[i].gameObject.transform.SetParent(m_CatchTagParent);
            m_CatchItemList.Add(m_TagItemList[i]);
        }
        m_TagItemList.Clear();
    }

    /// <summary>
    /// Reuses the oldest cached item if there is one. Only new instances are assigned the tag
    /// parent's toggle group, which reused items already carry.
    /// </summary>
    ProduceTagItem CreateTagItem() {
        ProduceTagItem item;
        if (m_CatchItemList.Count > 0) {
            item = m_CatchItemList[0];
            m_CatchItemList.RemoveAt(0);
        } else {
            GameObject go = Instantiate(m_TagItemPre);
            item = go.GetComponent<ProduceTagItem>();
            go.GetComponent<Toggle>().group = m_TagParent.gameObject.GetComponent<ToggleGroup>();
        }
        item.transform.SetParent(m_TagParent);
        m_TagItemList.Add(item);
        GlobalFunc.InitialRectTransform(item.gameObject.GetComponent<RectTransform>());
        return item;
    }
    #endregion

    void RefreshPage() {
        HideAllItems();
        UpdateGoodsHightLightState(-1);

        // For each goods type, the ids are sorted ascending and the level of the last owned id
        // picks the index to show. Owning the level 2 item of three ids shows the third id, owning
        // none shows the first, and an index past the end shows the last.
        List<ProduceItemConf> shownList = new List<ProduceItemConf>();
        if (!BuildData.Instance.TagToGoodsTypeDic.ContainsKey(m_CurTagType)) {
            return;
        }
        Dictionary<int, List<int>> goodIdDic = BuildData.Instance.TagToGoodsTypeDic[m_CurTagType];


        List<int> goodsTypeGroupList = new List<int>(goodIdDic.Keys);
        for (int i = 0; i < goodsTypeGroupList.Count; i++) {
            List<int> sameTypeGoodIds = goodIdDic[goodsTypeGroupList[i]];
            sameTypeGoodIds.Sort((int a1, int a2) => {
                return a1 - a2;
            });
            int haveGoodsIndex = 0;
            int shownId = 0;
            for (int j = 0; j < sameTypeGoodIds.Count; j++) {
                if (ItemBagLogic.Instance.GetItemCount(sameTypeGoodIds[j]) > 0) {
                    ProduceItemConf goodConf = BuildData.Instance.GetHalosConfById(sameTypeGoodIds[j]);
                    if (goodConf != null) {
                        haveGoodsIndex = goodConf.GoodsLevel;
                    }
                }
            }
            if (haveGoodsIndex < sameTypeGoodIds.Count) {
                shownId = sameTypeGoodIds[haveGoodsIndex];
            } else {
                shownId = sameTypeGoodIds[sameTypeGoodIds.Count - 1];
            }
            ProduceItemConf conf = BuildData.Instance.GetHalosConfById(shownId);
            if (conf != null) {
                shownList.Add(conf);
            }
        }
        // Slots on the current page: with 14 halos on page 3, 14 - 12 = 2 is below 6, so 2. Total
        // pages are 14 / 6 = 2 plus 1 for the remainder, 3; an empty list gives 0 pages, clamped
        // to 1.
        int countPerPage = shownList.Count - (m_CurPage - 1) * ItemCountPerPage < ItemCountPerPage ? shownList.Count - (m_CurPage - 1) * ItemCountPerPage : ItemCountPerPage;
        m_TotolPage = (shownList.Count / ItemCountPerPage + (shownList.Count % ItemCountPerPage > 0 ? 1 : 0));
        if (m_TotolPage <= 1) {
            m_TotolPage = 1;
        }
        RefreshPageBtn();
        int startIndex = (m_CurPage - 1) * ItemCountPerPage;
        for (int i = startIndex; i < startIndex + countPerPage; i++) {
            HaloUIItem item = m_HaloUIItems[i - startIndex];
            item.Init(shownList[i]);
            item.SetViewVisible(true);
        }
    }

    void RefreshPageBtn() {
        // Button 1 is next and button 0 previous; each is disabled at its end of the range.
        m_PageBtns[1].interactable = m_CurPage < m_TotolPage;
        m_PageBtns[0].interactable = m_CurPage > 1;
        m_PageText.text = m_CurPage + "/" + m_TotolPage;
    }

    void HideAllItems() {
        for (int i = 0; i < m_HaloUIItems.Length; i++) {
            m_HaloUIItems[i].SetViewVisible(false);
        }
    }

    /// <summary>
    /// Attaches every halo slot to this view and routes scroll-rect page swipes to the same
    /// handlers as the page buttons.
    /// </summary>
    void Start() {
        for (int i = 0; i < m_HaloUIItems.Length; i++) {
            m_HaloUIItems[i].Atach(this);
        }
        m_ScrollRect.OnGoNextPageAction = OnClickNextPageBtn;
        m_ScrollRect.OnGoPrePageAction = OnClickPrePageBtn;

    }

}
