/*
 * One card on the candy board, face down until a draw reply turns it. A reply shows either an item
 * reward or an experience amount and then flips the cover away. The experience icon comes from an
 * atlas loaded on demand, and Update sets the sprite once that atlas is ready. ReleaseAtlas,
 * called when the board hides, frees the atlas and lets the card turn again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class WeddingCandyElement : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Cover;

    [SerializeField]
    private CommonItemBrief m_Content;

    [SerializeField]
    private Text m_ContentText;

    [SerializeField]
    private Image m_ExpImg;

    [SerializeField]
    private Text m_ExpText;

    private bool m_HasTurned = false;

    private int m_Index;

    private bool m_IconSet = false;

    private AtlasLoader m_AtlasLoader;

    public void PrepareToShow(int index)
    {
        m_Cover.SetActive(true);
        // Puts the card face down with both result views hidden; the stored index is what a click
        // sends.
        m_HasTurned = false;
        m_Cover.transform.localScale = Vector3.one;
        m_ExpImg.gameObject.SetActive(false);
        m_Content.gameObject.SetActive(false);
        m_Index = index;
    }

    public void InitUI(WeddingCandiesDrawRsp rsp)
    {
        // A card that has already turned ignores any further replies.
        if (!m_HasTurned)
        {
            if (rsp.exp == 0 && rsp.rewardItem!=null)
            {
                m_Content.InitItem(rsp.rewardItem.itemId, true);
                m_ContentText.text = rsp.rewardItem.itemCount.ToString();
                m_Content.SetViewVisible(true);
                StartCoroutine(DoAnim(0, m_Content.gameObject));
            }

            if (rsp.exp != 0)
            {
                m_Content.SetViewVisible(false);
                m_ExpText.text = rsp.exp.ToString();
                m_ExpImg.gameObject.SetActive(false);

                // A loader for any other atlas is released before "item_1" is loaded. Clearing
                // m_IconSet makes Update assign the sprite once the atlas is ready.
                if (m_AtlasLoader != null && m_AtlasLoader.AtlasName != "item_1")
                {
                    ReleaseAtlas();
                }

                if (m_AtlasLoader == null)
                {
                    m_AtlasLoader = AtlasLoader.LoadAtlas("item_1");
                }
                m_IconSet = false;

                StartCoroutine(DoAnim(0, m_ExpImg. gameObject));
            }
        }
    }

    public void OnClickCandy()
    {
        WeddingCandiesDrawReq req = new WeddingCandiesDrawReq();
        req.position = m_Index;
        ClientNet.SendMessage(req);
        WeddingRoomLogic.Instance.m_CandyIndex = m_Index;
    }

    public void ReleaseAtlas()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
            // m_HasTurned is reset only when a loader existed, so a card that showed an item
            // reward stays turned.
            m_HasTurned = false;
        }
    }

    public IEnumerator DoAnim(float time, GameObject obj)
    {
        yield return new WaitForSeconds(time);
        // Flip effect: the result starts at zero width, the cover shrinks to zero width over 0.15
        // s, and then the result grows back over 0.15 s.
        obj.transform.localScale = new Vector3(0, 1, 1);
        TweenScale.Tween(m_Cover.gameObject, new Vector3(0, 1, 1), EaseType.Linear, LoopType.None, 0.15f,
            () =>
            {
                TweenScale.Tween(obj, Vector3.one, EaseType.Linear, LoopType.None, 0.15f);
            });

        // This is set as soon as the tweens start, not when they finish.
        m_HasTurned = true;
    }
    void Update()
    {
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite sprite = m_AtlasLoader.GetSprite("RoleExp");
            if (sprite != null)
            {
                m_ExpImg.sprite = sprite;
                m_ExpImg.gameObject.SetActive(true);
            }
            else
            {
                m_ExpImg.gameObject.SetActive(false);
            }
            // Runs even when the sprite is missing; m_IconSet stops the lookup from repeating
            // every frame.
            m_ExpImg.SetNativeSize();
            m_IconSet = true;
        }

    }
}
