/*
 * Renders one row of a dance-group list from a DanceGroupDisplayInfoBody: rank digits as sprites,
 * name, id, level, honour, member count, etiquette icon and apply-button state. The row's own
 * Button forwards clicks to the caller's onItemClick with the row index. The IsSelected setter
 * disables that Button and, when set true, passes the row's group info to the stored selection
 * callback. HasApplied drives the apply button's text, sprite and interactability. OnApplyBtnClick
 * sends an apply or cancel request and disables the button until something assigns HasApplied
 * again.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 作为dg申请列表的item, 也在dg列表中被引用
/// </summary>
public class GuildListItem : MonoBehaviour
{
    /// <summary>
    /// 数字为1,2,3名时特殊处理的图片
    /// </summary>
    [SerializeField]
    private Image m_SpecialImage;
    /// <summary>
    /// 排名数字图片
    /// </summary>
    [SerializeField]
    private Image[] m_RankImageList;
    /// <summary>
    /// 排名文本
    /// </summary>
    [SerializeField]
    private Text m_RankText;
    /// <summary>
    /// 名称文本
    /// </summary>
    [SerializeField]
    private Text m_GuildNameTxt;
    /// <summary>
    /// ID文本
    /// </summary>
    [SerializeField]
    private Text m_GuildIdTxt;
    /// <summary>
    /// 等级文本
    /// </summary>
    [SerializeField]
    private Text m_LevelTxt;
    /// <summary>
    /// 建设度文本
    /// </summary>
    [SerializeField]
    private Text m_HonourTxt;
    /// <summary>
    /// 人数文本
    /// </summary>
    [SerializeField]
    private Text m_CountTxt;
    /// <summary>
    /// 申请/取消按钮文本
    /// </summary>
    [SerializeField]
    private Text m_ApplyBtnTxt;
    /// <summary>
    /// 申请按钮背景
    /// </summary>
    [SerializeField]
    private Image m_ApplyBtnImg;
    /// <summary>
    /// 申请按钮背景未申请时的图片
    /// </summary>
    [SerializeField]
    private Sprite m_ApplyBtnNormalSprite;
    /// <summary>
    /// 申请按钮背景已申请时的图片
    /// </summary>
    [SerializeField]
    private Sprite m_ApplyBtnCancelSprite;
    /// <summary>
    /// 数字为1,2,3名时特殊处理的图片
    /// </summary>
    [SerializeField]
    private Sprite[] m_SpecialNumArr;
    /// <summary>
    /// 排名数字图片
    /// </summary>
    [SerializeField]
    private Sprite[] m_NumArr;
    /// <summary>
    /// 礼仪等级图标
    /// </summary>
    [SerializeField]
    private Image m_EtiquetteLevelImag;
    /// <summary>
    /// 礼仪等级图集
    /// </summary>
    [SerializeField]
    private Sprite[] m_EtiquetteLevelSprites;

    /// <summary>
    /// 选中回调
    /// </summary>
    private System.Action<DanceGroupBaseInfo> m_OnSelectedAction;
    /// <summary>
    /// 舞团人数是否已满
    /// </summary>
    private bool fullMember;
    /// <summary>
    /// 单个dg的信息
    /// </summary>
    private DanceGroupBaseInfo GuildInfo { get; set; }
    /// <summary>
    /// dgId
    /// </summary>
    public uint GuildId
    {
        get { return GuildInfo.id; }
    }

    /// <summary>
    /// 是否已申请
    /// </summary>
    private bool m_HasApplied;
    /// <summary>
    /// 是否已申请
    /// </summary>
    public bool HasApplied
    {
        get { return m_HasApplied; }
        set
        {
            m_HasApplied = value;
            // Button text comes from the SystemTips keys for the cancel and apply labels.
            m_ApplyBtnTxt.text = value ? SystemTips.GetTipsContent("Guild_ApplyBtnTextCancel") : SystemTips.GetTipsContent("Guild_ApplyBtnTextApply");
            m_ApplyBtnImg.sprite = value ? m_ApplyBtnCancelSprite : m_ApplyBtnNormalSprite;
            Button applyBtn = m_ApplyBtnImg.transform.GetComponent<Button>();
            // && binds tighter than ||, so the button is enabled when the group is already applied
            // to, which keeps cancel possible, or when the player has no dance group and this
            // group is not full. Because fullMember is read here, InitItem sets it before
            // assigning HasApplied.
            applyBtn .interactable = value || !GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup() && !fullMember;
        }
    }

    /// <summary>
    /// 是否已选中
    /// </summary>
    private bool m_IsSelected;
    /// <summary>
    /// 是否被选中
    /// </summary>
    public bool IsSelected
    {
        get { return m_IsSelected; }
        set
        {
            // A selected row cannot be clicked again. The callback fires on every assignment of
            // true, even if the row was already selected, and m_IsSelected is updated only after
            // it runs.
            GetComponent<Button>().interactable = !value;
            if (value && m_OnSelectedAction != null)
            {
                m_OnSelectedAction(GuildInfo);
            }
            m_IsSelected = value;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitItem(DanceGroupDisplayInfoBody itemInfo, System.Action<DanceGroupBaseInfo, int> onItemClick, int index, System.Action<DanceGroupBaseInfo> onSelectedAction, bool isSelected = false)
    {
        // Levels of 0 or below, or above the sprite count, fall back to level 1. With 5 sprites,
        // level 7 shows sprite 0 and level 3 shows sprite 2.
        int etiquetteLevel = (itemInfo.GroupBaseInfo.etiquetteLevel <= 0 || itemInfo.GroupBaseInfo.etiquetteLevel > m_EtiquetteLevelSprites.Length) ? 1 : itemInfo.GroupBaseInfo.etiquetteLevel;
        m_EtiquetteLevelImag.sprite = m_EtiquetteLevelSprites[etiquetteLevel - 1];

        SetRankNum(itemInfo.GroupBaseInfo.rank);
        m_GuildNameTxt.text = itemInfo.GroupBaseInfo.name;
        m_GuildIdTxt.text = itemInfo.GroupBaseInfo.id.ToString();
        m_LevelTxt.text = itemInfo.GroupBaseInfo.level.ToString();
        m_HonourTxt.text = itemInfo.GroupBaseInfo.curHonor.ToString();
        m_CountTxt.text = itemInfo.GroupBaseInfo.memberCount + "/" + itemInfo.GroupBaseInfo.MaxMemberCount;
        // Computed here because the HasApplied setter on the next line reads it.
        fullMember = itemInfo.GroupBaseInfo.memberCount >= itemInfo.GroupBaseInfo.MaxMemberCount;
        HasApplied = itemInfo.IsApplied;
        // Rows are re-initialised on every page refresh, so old listeners are removed first.
        // Otherwise earlier closures holding a stale group and index would also fire.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (onItemClick != null)
                onItemClick(itemInfo.GroupBaseInfo, index);
        });
        // GuildInfo and the callback are stored before IsSelected is assigned, because the setter
        // immediately passes GuildInfo to the callback when isSelected is true.
        GuildInfo = itemInfo.GroupBaseInfo;
        m_OnSelectedAction = onSelectedAction;
        IsSelected = isSelected;
        // For a full group not yet applied to, the apply button is forced off even if the setter
        // enabled it. fullMember is then reassigned the same value computed above.
        if (itemInfo.GroupBaseInfo.memberCount >= itemInfo.GroupBaseInfo.MaxMemberCount)
        {
            Button applyBtn = m_ApplyBtnImg.transform.GetComponent<Button>();
            if (applyBtn.interactable && !HasApplied)
                applyBtn.interactable = false;
            fullMember = true;
        }
        else
            fullMember = false;
        SetViewVisible(true);
    }

    /// <summary>
    /// 设置界面是否可见
    /// </summary>
    public void SetViewVisible(bool visible)
    {

        gameObject.SetActive(visible);

    }

    /// <summary>
    /// 申请/取消按钮响应
    /// </summary>
    public void OnApplyBtnClick()
    {
        if (HasApplied)
        {
            PlayerCancelApplyJoinDanceGroupReq req = new PlayerCancelApplyJoinDanceGroupReq();
            req.id = GuildInfo.id;
            ClientNet.SendMessage(req);
        }
        else
        {
            PlayerApplyJoinDanceGroupReq req = new PlayerApplyJoinDanceGroupReq();
            req.id = GuildInfo.id;
            ClientNet.SendMessage(req);
        }
        // Stays disabled until a response assigns HasApplied, whose setter recomputes
        // interactability.
        m_ApplyBtnImg.transform.GetComponent<Button>().interactable = false;
    }

    private void SetRankNum(int rank)
    {
        // All three rank displays are hidden first, then exactly one is shown: plain text above
        // 9999, digit images for 4 to 9999, and the special image otherwise.
        m_SpecialImage.gameObject.SetActive(false);
        m_RankText.gameObject.SetActive(false);
        for (int i = 0; i < m_RankImageList.Length; i++)
        {
            m_RankImageList[i].gameObject.SetActive(false);
        }
        if (rank > 9999)
        {
            m_RankText.gameObject.SetActive(true);
            m_RankText.text = rank.ToString();
        }
        else if (rank > 3 && rank <= 9999)
        {
            // Image i shows the digit at place 10^i, so image 0 holds the ones digit. Rank 472
            // uses three images showing 2, 7 and 4. Ranks up to 9999 need four images.
            for (int i = 0; i < GetCount(rank); i++)
            {
                m_RankImageList[i].gameObject.SetActive(true);
                m_RankImageList[i].sprite = m_NumArr[(rank / (int)System.Math.Pow(10, i)) % 10];
                m_RankImageList[i].SetNativeSize();
            }
        }
        else
        {
            m_SpecialImage.gameObject.SetActive(true);
            // Ranks 1 to 3 map to special sprites 0 to 2.
            m_SpecialImage.sprite = m_SpecialNumArr[rank - 1];
            m_SpecialImage.SetNativeSize();
        }
    }

    /// <summary>
    /// Counts decimal digits by dividing by 10 until zero. 0 gives 1 and 472 gives 3.
    /// </summary>
    private int GetCount(int data)
    {
        int count = 1;
        while ((data /= 10) != 0) count++;
        return count;
    }
}
