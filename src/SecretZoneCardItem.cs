/*
 * A single card in the secret zone draw view. InitItem binds the card to an index, to the owning
 * view and to server card data, then fills the reward icon, name, background and cover.
 * RefreshItem applies new card data again but leaves the cover scale and any running coroutines
 * alone. PlayAnim flips the card after a delay, and IsDrawing stays true until the flip ends.
 * Because the IsDrawing setter calls m_MainView, InitItem must run before PlayAnim or before
 * anything sets IsDrawing.
 */
using Protocols;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SecretZoneCardItem : MonoBehaviour
{
    public ushort Index { get; private set; }

    public bool WaitForRsp { get; set; }

    /// <summary>
    /// The setter tells m_MainView to refresh each time it is set. InitItem writes the backing
    /// field directly, so setup does not trigger a refresh.
    /// </summary>
    public bool IsDrawing
    {
        get { return m_IsDrawing; }
        set
        {
            m_IsDrawing = value;
            m_MainView.RefreshDrawingStatus();
        }
    }

    public bool IsOpen { get; set; }

    [SerializeField]
    private Image m_Cover;

    [SerializeField]
    private GameObject m_Content;

    [SerializeField]
    private SecretZoneRewardItem m_RewardItem;
    
    [SerializeField]
    private Text m_ItemNameTxt;

    [SerializeField]
    private Image m_Bkg;
    
    [SerializeField]
    private Sprite[] m_BkgSprites;

    private SecretZoneView m_MainView;

    private bool m_IsDrawing;

    public void InitItem(ushort index, SecretZoneCard card, SecretZoneView mainView)
    {
        Index = index;
        m_MainView = mainView;
        m_IsDrawing = false;

        CommonItemInfo itemInfo = new CommonItemInfo();
        itemInfo.ItemId = card.cardItem.ItemId;
        itemInfo.Count = card.cardItem.ItemCount;
        itemInfo.LeftTime = card.cardItem.ItemDuration;
        m_RewardItem.InitItem(itemInfo, card.quality);
        m_RewardItem.SetViewVisible(true);
        // If the reward has no static data, the name label is left empty.
        m_ItemNameTxt.text = m_RewardItem.ItemStaticData != null ? m_RewardItem.ItemStaticData.Name : string.Empty;

        IsOpen = card.opened != 0;
        // An opened card hides its cover by setting the x scale to 0. An unopened card shows the
        // full cover.
        m_Cover.transform.localScale = new Vector3(card.opened != 0 ? 0 : 1, 1, 1);
        // Quality 1 selects the first sprite and any other quality selects the second, so
        // m_BkgSprites needs at least two entries.
        m_Bkg.sprite = card.quality == 1 ? m_BkgSprites[0] : m_BkgSprites[1];
        // This stops a DoAnim coroutine that is still waiting when a reused item is initialised
        // again.
        StopAllCoroutines();

        gameObject.SetActive(true);
    }

    public void RefreshItem(SecretZoneCard card)
    {
        CommonItemInfo itemInfo = new CommonItemInfo();
        itemInfo.ItemId = card.cardItem.ItemId;
        itemInfo.Count = card.cardItem.ItemCount;
        itemInfo.LeftTime = card.cardItem.ItemDuration;
        m_RewardItem.InitItem(itemInfo, card.quality);
        m_RewardItem.SetViewVisible(true);
        m_ItemNameTxt.text = m_RewardItem.ItemStaticData != null ? m_RewardItem.ItemStaticData.Name : string.Empty;

        IsOpen = card.opened != 0;
        m_Bkg.sprite = card.quality == 1 ? m_BkgSprites[0] : m_BkgSprites[1];
    }

    public void OnCoverClick()
    {
        // A click is blocked only while a flip is drawing and no response is pending. In every
        // other case it is forwarded to the view.
        if (WaitForRsp || !IsDrawing)
        {
            m_MainView.OnCardItemClick(this);
        }
    }

    public void ReleaseAtlas()
    {
        m_RewardItem.ReleaseAtlas();
    }
    
	public void PlayAnim(float time)
    {
        IsDrawing = true;
        StartCoroutine(DoAnim(time));
    }

    private IEnumerator DoAnim(float time)
    {
        yield return new WaitForSeconds(time);
        // The content collapses first, then the cover shrinks over 0.15 s, then the content grows
        // over 0.15 s. A flip therefore ends 0.3 s after the delay, and only then is IsDrawing
        // cleared.
        m_Content.transform.localScale = new Vector3(0, 1, 1);
        TweenScale.Tween(m_Cover.gameObject, new Vector3(0, 1, 1), EaseType.Linear, LoopType.None, 0.15f, () => {
            TweenScale.Tween(m_Content, Vector3.one, EaseType.Linear, LoopType.None, 0.15f, () =>
            {
                IsDrawing = false;
            });
        });
    }
}
