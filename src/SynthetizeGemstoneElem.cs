/*
 * Drives one row of the gem synthesis list: Init shows a JewelConf's result gem and its first cost
 * material, and sets up a FigureRegulator whose upper bound comes from bag counts. When the
 * regulator's quantity changes, NoteParentToChange sends the material amount for the difference to
 * the StoneSelectView given by Attach, marked as increase or decrease, so the view can keep
 * material totals across rows. ResetMaterialItemNum takes counts back from the view. Pair reports
 * the conf Id with the chosen quantity.
 */
using System.Collections.Generic;
using System;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class SynthetizeGemstoneElem : MonoBehaviour
{
    [SerializeField]
    private CommonItemBase m_CurGemstone;

    [SerializeField]
    private Text m_StoneName;

    [SerializeField]
    private FigureRegulator m_Regulator;

    [SerializeField]
    private SynthetizeMaterialItem m_TheItem;

    private StoneSelectView m_SynthetizeGemstoneView;

    /// <summary>
    /// Last quantity reported to the parent view.
    /// </summary>
    private int m_Quantity;

    private Dictionary<int, int> m_CostItemList;

    /// <summary>
    /// Hard cap on the quantity one row can request.
    /// </summary>
    private int m_SynthetizeLimit = 99;

    private int m_SynthetizeMoney;

    private JewelConf m_JewelConf;
    public KeyValuePair<int, int> Pair
    {
        get
        {
            return new KeyValuePair<int, int>(m_JewelConf.Id, m_Quantity);
        }
    }

    public JewelConf JewelConf
    {
        get { return m_JewelConf; }
    }

    public void Attach(StoneSelectView GemstoneView)
    {
        this.m_SynthetizeGemstoneView = GemstoneView;
    }

    public void Init(JewelConf conf)
    {
        m_Quantity = 0;
        m_JewelConf = conf;
        m_CurGemstone.InitItem(conf.ItemId, false, false);
        m_CurGemstone.SetViewVisible(true);
        m_StoneName.text = this.m_CurGemstone.ItemStaticData != null ? this.m_CurGemstone.ItemStaticData.Name : string.Empty;
        m_SynthetizeMoney = conf.CostdMoneyNum;
        m_CostItemList = conf.GetCosteItem();
        m_Regulator.Init(0, 0, GetSynthetizeMaxCount(m_CostItemList), 1, null, NoteParentToChange, NoteParentToChange, null);
        var keys = new List<int>(m_CostItemList.Keys);
        var having = ItemBagLogic.Instance.GetItemCount(keys[0]);
        m_TheItem.Init(keys[0], m_CostItemList[keys[0]], null);
        m_TheItem.SetItemNum(having);

        m_TheItem.SetViewVisible(true);
    }

    public void SetMaxNum()
    {
        m_Regulator.MaxNum = GetSynthetizeMaxCount(m_CostItemList);
    }

    private void NoteParentToChange()
    {
        if (m_Regulator.Quantity != m_Quantity)
        {
            // E.g. cost {A: 3} with the quantity going from 2 to 5 gives a change of 3, so the
            // view receives {A: 9} with increase true.
            int change = Math.Abs(m_Regulator.Quantity - m_Quantity);
            Dictionary<int, int> tmp = new Dictionary<int, int>();
            foreach (var pair in m_CostItemList)
            {
                tmp.Add(pair.Key, pair.Value * change);
            }
            m_SynthetizeGemstoneView.OnMaterialChange(tmp, m_Regulator.Quantity > m_Quantity);
            m_Quantity = m_Regulator.Quantity;
        }
    }


    public void ResetMaterialItemNum(Dictionary<int, int> dic)
    {
        if (dic == null)
        {
            return;
        }
        var itemBase = m_TheItem;
        var id = itemBase.ItemStaticData != null ? itemBase.ItemStaticData.Id : 0;
        // Only the visible material whose id is in the dictionary is updated; a material without
        // static data uses id 0.
        if (itemBase.gameObject.activeInHierarchy&& dic.ContainsKey(id))
        {
            m_TheItem.SetItemNum(dic[id]);
        }
    }

    public void OnClickMaxBtn()
    {
        m_Regulator.Quantity = m_Regulator.MaxNum;
        NoteParentToChange();
    }

    public void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
        if (!visible)
        {
            RealseAll();
            // Only the regulator is zeroed here; m_Quantity is cleared by the next Init.
            m_Regulator.Quantity = 0;
        }
    }
    private int GetSynthetizeMaxCount(Dictionary<int, int> dic)
    {
        if (dic == null || dic.Count <= 0)
        {
            return 0;
        }
        List<int> maxValues = new List<int>();
        int havingNum;
        int needNum;
        int tmpMax;
        foreach (var pair in dic)
        {
            havingNum = ItemBagLogic.Instance.GetItemCount(pair.Key);
            // Any material not owned at all gives 0, whatever quantity is already chosen.
            if (havingNum == 0)
            {
                return 0;
            }
            needNum = pair.Value;
            tmpMax = havingNum/needNum;
            tmpMax = Math.Max(tmpMax, 0);
            maxValues.Add(tmpMax);
        }
        maxValues.Sort((int a1, int a2) =>
            {
                return a1 - a2;
            });

        // The list is sorted ascending, so element 0 is the smallest per-material count; the
        // current quantity is added back and the total capped at 99. E.g. owning 10 with a need of
        // 3 gives 3, and with 2 already chosen the result is 5.
        return Math.Min(maxValues[0] + m_Regulator.Quantity, m_SynthetizeLimit); 
    }
    private void RealseAll()
    {
        m_CurGemstone.SetViewVisible(false);
        m_TheItem.SetViewVisible(false);
    }


   
}
