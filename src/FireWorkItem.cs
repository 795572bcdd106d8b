/*
 * One firework or XinDong speaker button. InitFireWork picks the blessing bonus, item id and cost
 * count from server settings by level, and InitData sets the owned count. OnClickEmission checks
 * the cooldown and count before asking FireWorksControl to emit or to open the XinDong chat view.
 * StartCD starts a countdown that Update drives through RefreshCD, which also makes the button
 * usable again when it ends.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// 单个烟花
/// </summary>
public class FireWorkItem : CommonItemBase
{
    [SerializeField]
    private GameObject m_NumGO;
    [SerializeField]
    private Text m_TxtCount;                //烟花数量
    [SerializeField]
    private Image m_ImgCD;
    [SerializeField]
    private Text m_TxtCD;                   //CD时间
    [SerializeField]
    private Text m_FireWorkName;
    public EFireWorkLevel m_FireWorkLevel;  //烟花等级
    [SerializeField]
    private Text m_BlessNum;                //祝福提升数值

    /// <summary>
    /// Full length of the current cooldown, used as the denominator of the fill amount.
    /// </summary>
    private float m_IntervalTime;
    private FireWorksControl m_FireWorksControl;
    private bool m_InCD;
    private float m_CoolTime;
    private int m_Count;
    private int m_ItemId;
    private int m_CostItemCount;            //需要的消耗

    //持续刷新CD
    protected override void Update()
    {
        // Base behaviour runs first on every frame, whether or not a cooldown is active.
        base.Update();
        if (m_InCD)
        {
            m_CoolTime -= Time.deltaTime;
            // On expiry the time is clamped to zero, and RefreshCD below still runs once, showing
            // 0 and re-enabling the button.
            if (m_CoolTime < 0)
            {
                m_InCD = false;
                m_CoolTime = 0;
                m_ImgCD.gameObject.SetActive(false);
            }

            RefreshCD();
        }
    }

    //初始化
    public void InitFireWork(FireWorksControl fireWorksControl)
    {
        m_FireWorksControl = fireWorksControl;


        //创建对应类型的烟花
        m_NumGO.SetActive(!(m_FireWorkLevel == EFireWorkLevel.Free));

        if (m_FireWorkLevel == EFireWorkLevel.Advance)
        {
            m_BlessNum.text = "+" + ServerSetting.CoupleSetting.advanceFireworkBlessingValue;
            m_ItemId = ServerSetting.CoupleSetting.advanceFireworkCostItemId;
            m_CostItemCount = ServerSetting.CoupleSetting.advanceFireworkCostItemCount;
        }
        else if (m_FireWorkLevel == EFireWorkLevel.Normal)
        {
            m_BlessNum.text = "+" + ServerSetting.CoupleSetting.normalFireworkBlessingValue;
            m_ItemId = ServerSetting.CoupleSetting.normalFireworkCostItemId;
            m_CostItemCount = ServerSetting.CoupleSetting.normalFireworkCostItemCount;
        }
        else if (m_FireWorkLevel == EFireWorkLevel.Free)
        {
            m_BlessNum.text = "+" + ServerSetting.CoupleSetting.freeFireworkBlessingValue;
            m_ItemId = ServerSetting.CoupleSetting.freeFireworkCostItemId;
            m_CostItemCount = ServerSetting.CoupleSetting.freeFireworkCostItemCount;
        }
        else
        {
            //其余为心动大喇叭
            m_FireWorkLevel = EFireWorkLevel.Max;
            // Any level other than Advance, Normal and Free has just been turned into Max and uses
            // the chat settings for the XinDong speaker item.
            m_BlessNum.text = "+" + ServerSetting.CoupleSetting.xinDongLoudSpeakerBlessingValue;
            m_ItemId = ServerSetting.ChatSetting.xinDongLoudSpeakerItemId;
            m_CostItemCount = ServerSetting.ChatSetting.xinDongLoudSpeakerItemCount;
        }
        InitItem(m_ItemId, false, true);
        //获取名字
        if (ItemStaticData != null)
        {
            m_FireWorkName.text = ItemStaticData.Name;
        }
        else
        {
            GlobalFunc.LogError("item.bytes have not the m_ItemId:" + m_ItemId);
        }
    }

    /// <summary>
    /// 刷新烟花数量
    /// </summary>
    /// <param name="count"></param>
    public void InitData(int count)
    {
        // Free fireworks hide their count object and keep m_Count unchanged here. Only the other
        // levels take the given count.
        if (m_FireWorkLevel != EFireWorkLevel.Free)
        {
            m_Count = count;
            m_TxtCount.text = "X" + count;
        }
    }

    public void OnClickEmission()
    {
        //cd中
        if (m_InCD == true)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Wedding_FireWokrsCDing"), false);
            return;
        }
        //烟花数量不足
        if (m_Count < m_CostItemCount)
        {
            // Reached when the owned count is below the configured cost. The shortage handler is
            // given the item's id.
            if (ItemStaticData != null)
            {
                ShoppingCartLogic.Instance.HandleItemNotEnough(ItemStaticData.Id);
                return;
            }
            else
            {
                GlobalFunc.LogError("item.bytes have not the changeOathItem:" + ServerSetting.CoupleSetting.changeOathItemId);
                return;
            }
        }
        // Fireworks disable the button before emitting, and it becomes interactable again only
        // when a cooldown started by StartCD runs out. The speaker item also needs a count above
        // zero and opens the chat view instead.
        if (m_ItemId != ServerSetting.ChatSetting.xinDongLoudSpeakerItemId)
        {
            //烟花数量足够
            gameObject.GetComponent<Button>().interactable = false;
            m_FireWorksControl.EmissionFireWork(m_FireWorkLevel);
        }
        else if (m_Count > 0)
        {
            //心动大喇叭数量足够
            m_FireWorksControl.OnShowXinDongChatView();
        }
    }

    public void StartCD(float continueTime)
    {
        m_InCD = true;
        m_ImgCD.gameObject.SetActive(true);
        m_CoolTime = continueTime;
        m_IntervalTime = m_CoolTime;
    }

    private void RefreshCD()
    {
        // The remaining time is rounded up, so 3.2 seconds left of a 10-second cooldown shows 4
        // with a fill of 0.32.
        m_TxtCD.text = Mathf.CeilToInt(m_CoolTime).ToString();
        m_ImgCD.fillAmount = m_CoolTime / m_IntervalTime;
        if (m_InCD == false)
        {
            gameObject.GetComponent<Button>().interactable = true;
        }
    }


}
