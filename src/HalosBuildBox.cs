/*
 * Runs the halo synthesis panel: ShowView lays out the cost materials of a ProduceItemConf in
 * slots, shows the halo with its gorgeous value, and remembers the conf id and cost list. The last
 * slot and stone are kept for the prerequisite goods, and each other slot i shows the cost entry
 * keyed i + 1. OnClickBuildBtn checks bag counts against the remembered cost list, then sends a
 * ProduceHalosReq with the conf id and waits for the matching response. OnUpdateItemNtf refreshes
 * owned counts after the bag changes.
 */
using System;
using System.Collections.Generic;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 光环合成界面
/// </summary>
public class HalosBuildBox : MonoBehaviour
{

    /// <summary>
    /// 石头槽
    /// </summary>
    [SerializeField]
    private GameObject[] m_Slots;

    /// <summary>
    /// 材料
    /// </summary>
    [SerializeField]
    private SynthetizeMaterialItem[] m_Stones;

    /// <summary>
    /// 皮肤
    /// </summary>
    [SerializeField]
    private CommonItemBase m_Halos;


    [SerializeField]
    private Text m_HalosName;

    [SerializeField]
    private Text m_Gorgeous;

    /// <summary>
    /// 合成控制器
    /// </summary>
    [SerializeField]
    private BuildUIControl m_BuildControl;

    /// <summary>
    /// Filled by ShowView and null before the first ShowView, in which case CheckStones passes.
    /// </summary>
    private List<StaticData.CostItem> m_MyCostItemList;

    /// <summary>
    /// The conf Id, not the ItemId, is what the produce request carries.
    /// </summary>
    private int m_ConfigId;

    public void OnUpdateItemNtf()
    {
        for (int i = 0; i < m_Stones.Length; i++)
        {
            // Stones without static data are skipped, so their shown counts stay as they were.
            if (m_Stones[i].ItemStaticData != null)
            {
                var having = ItemBagLogic.Instance.GetItemCount(m_Stones[i].ItemStaticData.Id);
                m_Stones[i].SetItemNum(having);
            }
        }
    }

    public void OnClickCloseBtn()
    {
        HideView();
    }

    public void ShowView(StaticData.ProduceItemConf conf)
    {
        m_ConfigId = conf.Id;
        m_Halos.InitItem(conf.ItemId, true, true);
        m_Halos.SetViewVisible(true);
        m_HalosName.text = m_Halos.ItemStaticData.Name;

        var gorgeous = BuildLogic.Instance.GetHaloCorgeousByItemId(conf.ItemId);
        if (m_Gorgeous != null && gorgeous != null)
        {
            m_Gorgeous.text = gorgeous.Gorgeous.ToString();
        }
        else
        {
            m_Gorgeous.text = "0";
        }
        Dictionary<int, StaticData.CostItem> dic = conf.GetCosteItem();
        var keys = new List<int>(dic.Keys);
        this.m_MyCostItemList = new List<StaticData.CostItem>(dic.Values);

        // The last slot is excluded here and used for the prerequisite below; e.g. cost keys {1,
        // 3} with four slots show materials in slots 0 and 2, hide slot 1, and leave slot 3 to
        // NeedPreGoodsId.
        for (int i = 0; i < m_Slots.Length - 1; i++)
        {
            int slotKey = i + 1;
            if (keys.IndexOf(slotKey) >= 0)
            {
                m_Slots[i].SetActive(true);
                var having = ItemBagLogic.Instance.GetItemCount(dic[slotKey].item_id);
              
                // Clicking a material opens the synthesis view; the prerequisite stone below gets
                // no click action.
                m_Stones[i].Init(dic[slotKey].item_id, dic[slotKey].item_num, m_BuildControl.ShowSynView);
                m_Stones[i].SetItemNum(having);
                m_Stones[i].SetViewVisible(true);
            }
            else
            {
                m_Slots[i].SetActive(false);
                m_Stones[i].SetViewVisible(false);
            }
        }

        if (conf.NeedPreGoodsId > 0)
        {
            m_Slots[m_Slots.Length - 1].gameObject.SetActive(true);
            var having = ItemBagLogic.Instance.GetItemCount(conf.NeedPreGoodsId);
            m_Stones[m_Stones.Length - 1].Init(conf.NeedPreGoodsId, 1, null);
            m_Stones[m_Stones.Length - 1].SetItemNum(having);
            m_Stones[m_Stones.Length - 1].SetViewVisible(true);
        }
        else
        {
            m_Slots[m_Slots.Length - 1].gameObject.SetActive(false);
            m_Stones[m_Stones.Length - 1].SetViewVisible(false);
        }
        this.gameObject.SetActive(true);
    }

    public void HideView()
    {
        // Every stone is hidden, used or not, before the panel is deactivated.
        for (int i = 0; i < m_Stones.Length; i++)
        {
            m_Stones[i].SetViewVisible(false);
        }
        m_Halos.SetViewVisible(false);
        this.gameObject.SetActive(false);
    }

    public void OnClickBuildBtn()
    {


        if (CheckStones())
        {
            Protocols.ProduceHalosReq req = new Protocols.ProduceHalosReq();
            req.id = m_ConfigId;
            ClientNet.SendMessage(req);
            // The panel closes before the reply arrives; the wait covers CMD_PRODUCE_HALOS_RSP.
            this.HideView();

            CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PRODUCE_HALOS_RSP);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Build_StonesNotEnough"), string.Empty, null, false), null, false);
        }

    }

    public void OnClickClose()
    {
        HideView();
    }

    private bool CheckStones()
    {
        if (m_MyCostItemList == null)
        {
            return true;
        }

        // Fails on the first cost item whose owned count is below its required count.
        for (int i = 0; i < m_MyCostItemList.Count; i++)
        {

            var having = ItemBagLogic.Instance.GetItemCount(m_MyCostItemList[i].item_id);
            if (having < m_MyCostItemList[i].item_num)
            {
                return false;
            }
        }
        return true;

    }
}
