/*
 * Shows one entry in the manual exchange list. InitItem fills it from a ManulExchangeConf, picking
 * the reward by player sex unless a resource reward is set. The entry stays visible only when both
 * item icons report visible. IsSelected shows the exchange button. Clicks are forwarded to the
 * owning ManualExchangeView with the entry's id, cost and name, so InitItem must run first.
 */
using StaticData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ManualExchangeItem : MonoBehaviour
{
    [SerializeField]
    private CommonItemBrief m_ItemIcon;
    [SerializeField]
    private Text m_NameTxt;
    [SerializeField]
    private Text m_ConditionText;
    [SerializeField]
    private GameObject m_ExchangeBtn;
    [SerializeField]
    private CommonItemBase m_ExchangeIcon;
    [SerializeField]
    private Text m_NeedCount;

    /// <summary>
    /// Owning view, set in InitItem and used by both click handlers.
    /// </summary>
    private ManualExchangeView m_View;
    /// <summary>
    /// Item id parsed from the first field of the reward string.
    /// </summary>
    private int m_ItemId;
    /// <summary>
    /// Exchange cost, copied from conf.CostItemNum.
    /// </summary>
    private int m_Points;
    /// <summary>
    /// Holds conf.Id and is passed to the view as the exchange index.
    /// </summary>
    private int m_Index;
    private bool m_IsSelected;

    private string m_Name;

    /// <summary>
    /// Setting it shows the exchange button only while the entry is selected; InitItem starts it
    /// false.
    /// </summary>
    public bool IsSelected
    {
        get { return m_IsSelected; }
        set { m_IsSelected = value;
            m_ExchangeBtn.SetActive(value);
        }
    }

    public void InitItem(ManulExchangeConf conf, ManualExchangeView view, int hasExchangeCount)
    {
        m_View = view;
        m_Index = conf.Id;
        IsSelected = false;
        // A non-null ResourceReward overrides the sex-specific reward, and the name then comes
        // from SpecialItemResStaticData instead of ItemStaticData.
        string reward = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == Protocols.ESex.Male ? conf.MaleReward : conf.FemaleReward;
        if (conf.ResourceReward != null)
        {
            reward = conf.ResourceReward;
        }
        InitItem(reward);
        if (conf.ResourceReward != null)
        {
            SpecialItemResStaticData spData = GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(m_ItemId);
            m_NameTxt.text = spData.Res;
            m_Name = spData.Res;
        }
        else
        {
            ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_ItemId);
            m_NameTxt.text = itemData.Name;
            m_Name = itemData.Name;
        }
        m_ItemIcon.SetViewVisible(true);

        // Shown as exchanged over maximum, for example "3/10". A maximum of -1 hides the text.
        m_ConditionText.text = hasExchangeCount + "/" + conf.MaxExchangeNum;
        if (conf.MaxExchangeNum == -1)
        {
            m_ConditionText.gameObject.SetActive(false);
        }

        m_NeedCount.text = conf.CostItemNum.ToString();
        m_Points = conf.CostItemNum;

        // m_ExchangeIcon is not set in this method, so its visibility comes from its own setup.
        if (m_ExchangeIcon.IsViewVisible() && m_ItemIcon.IsViewVisible())
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Accepts "id,count" or "id,count,lefttime". For example, "1001,5" gives id 1001 and count 5.
    /// Any other field count sets only m_ItemId and leaves the icon as it was.
    /// </summary>
    private void InitItem(string reward)
    {
        string[] itemInfo = reward.Split(',');
        for (int i = 0; i < itemInfo.Length; ++i)
        {
            m_ItemId = int.Parse(itemInfo[0]);
            if (itemInfo.Length == 2)
            {
                m_ItemIcon.gameObject.SetActive(true);
                m_ItemIcon.InitItem(new CommonItemInfo() { ItemId = int.Parse(itemInfo[0]), Count = int.Parse(itemInfo[1])});
            }
            else if (itemInfo.Length == 3)
            {
                m_ItemIcon.gameObject.SetActive(true);
                m_ItemIcon.InitItem(new CommonItemInfo() { ItemId = int.Parse(itemInfo[0]), Count = int.Parse(itemInfo[1]), LeftTime = int.Parse(itemInfo[2])});
            }
        }
    }

    /// <summary>
    /// Opens the item detail for m_ItemId with buying off and the model shown, under the nearest
    /// Canvas.
    /// </summary>
    public void OnDetailBtnClick()
    {
        ItemDetailViewModel param = new ItemDetailViewModel()
        {
            ItemId = m_ItemId,
            CanBuy = false,
            ShowModel = true,
        };
        CommonUI.Instance.ItemDetailView.ShowUI(GetUiCanvas(), param, true);
    }

    private Transform GetUiCanvas()
    {
        // Walks up from the parent until a transform with a Canvas is found, and returns null if
        // there is none.
        Transform uiCanvas = transform.parent;
        while (uiCanvas != null)
        {
            if (uiCanvas.GetComponent<Canvas>() != null)
            {
                break;
            }
            uiCanvas = uiCanvas.parent;
        }
        return uiCanvas;
    }

    public void OnExchangeBtnClick()
    {
        m_View.OnExgBtnClick(m_Index, m_Points, m_Name);
    }

    public void OnClickItem()
    {
        m_View.OnItemClick(this);
    }
    
}
