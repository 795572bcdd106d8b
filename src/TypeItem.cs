/*
 * Shows one pawn-shop type entry and lets the player toggle whether that type is chosen. The
 * shared choice dictionary on ActivityLogic holds the state, and the owning PawnShopControl is
 * asked to refresh after each click. IninItem must run before ClickAction so that the type id and
 * controller are set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 类型单元
/// </summary>
public class TypeItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ChooseToggle;
    [SerializeField]
    private CommonItemBase m_MoneyIcon;
    [SerializeField]
    private Text m_NameTxt;

    private int m_typeId=0;

    // 动画
    private Animation animation;
    private PawnShopControl m_PawnCtrl;

    /// <summary>
    /// 初始化单元
    /// </summary>
    /// <param name="Id"></param>
    /// <param name="ctrl"></param>
    public void IninItem(int Id,PawnShopControl ctrl)
    {
        this.m_PawnCtrl = ctrl;

        // An Id of 0 skips setup and keeps the previous type id and name text, but visibility is
        // still updated below.
        if (Id != 0)
        {
            m_typeId = Id;
            m_MoneyIcon.InitItem(m_typeId, true, true);

            StaticData.SpecialItemResStaticData t_staticdata = GlobalFunc.GetStaticDataById<StaticData.SpecialItemResStaticData>(Id);
            if (t_staticdata != null)
            {
                m_NameTxt.text = t_staticdata.Res;
            }
            else
            {
                m_NameTxt.text = string.Empty;
            }
        }

        // The entry is hidden whenever the money icon reports that it is not visible.
        if (m_MoneyIcon.IsViewVisible())
        {
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击Item时候执行
    /// </summary>
    public void ClickAction()
    {
        bool t_haveOne=false;

        // When the dictionary is null, a click does nothing, not even a refresh.
        if (ActivityLogic.Instance.m_PawnChoosedTypeList!=null)
        {
            if (ActivityLogic.Instance.m_PawnChoosedTypeList.ContainsKey(m_typeId))
            {
                // Flips this type: the toggle is shown when the stored value was false, and the
                // new toggle state is written back.
                m_ChooseToggle.SetActive(!ActivityLogic.Instance.m_PawnChoosedTypeList[m_typeId]);
                ActivityLogic.Instance.m_PawnChoosedTypeList[m_typeId] = m_ChooseToggle.activeSelf;
                foreach (KeyValuePair<int, bool> pair in ActivityLogic.Instance.m_PawnChoosedTypeList)
                {
                    if (pair.Value == true)
                    {
                        t_haveOne = true;
                        break;
                    }
                }
                // If that flip left no type chosen, a tip appears and the recursive call flips
                // this entry back on, so one type always stays chosen.
                if (t_haveOne==false)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("HockShop_AtLeastChooseOne"), false);
                    this.ClickAction();
                }              
            }
            m_PawnCtrl.RefreshItemGroup();
        }    
    }
}
