/*
 * Shows an emoji popup and a beat-rank badge above one player's character when two global events
 * arrive. While the component is enabled, it listens for both events. Each handler ignores events
 * for other RoleIds, cancels the pending hide timer and shows the matching sprite, which Invoke
 * hides one second later. Sprites are found by comparing asset names in the serialized arrays
 * against a fixed name for each enum value. Start hides both images, scales the component by the
 * player's sex and gives the renderers new materials.
 */
using UnityEngine;
using Protocols;

public class PlayerEmoji : MonoBehaviour
{
    public GamePlayer GamePlayer { get; set; }

    [SerializeField]
    private Shader m_SpriteShader;

    [SerializeField]
    private Shader m_TextShader;

    [SerializeField]
    private Font m_Font;

    [SerializeField]
    private SpriteRenderer m_EmojiImg;

    [SerializeField]
    private SpriteRenderer m_RankImg;

    [SerializeField]
    private TextMesh m_CountText;

    [SerializeField]
    private Sprite[] m_EmojiSprites;

    [SerializeField]
    private Sprite[] m_RankSprites;

    /// <summary>
    /// Keeps OnEnable from adding the two listeners twice, and lets OnDisable remove them only when
    /// they were added.
    /// </summary>
    private bool m_IsEventsRegistered;

    private void ShowEmoji(EAutoEmoji emoji)
    {
        Sprite sprite = GetEmojiByType(emoji);
        if (sprite != null)
        {
            m_EmojiImg.sprite = sprite;
            m_EmojiImg.gameObject.SetActive(true);
            // The rotation is reset before tweening so a re-shown emoji starts facing forward
            // rather than where the last ping-pong left it; the tween swings it on Y toward 30
            // degrees and back.
            m_EmojiImg.transform.localRotation = Quaternion.Euler(0, 0, 0);
            TweenRotation.Tween(m_EmojiImg.gameObject, new Vector3(0, 30, 0), true, EaseType.Linear, LoopType.Pingpong, 0.5f);
            // The hide is scheduled by method name, so renaming HideEmoji or HideRank silently
            // breaks these Invoke and CancelInvoke calls.
            Invoke("HideEmoji", 1.0f);
        }
        else
        {
            // An emoji with no matching sprite just hides the image and schedules no hide.
            m_EmojiImg.gameObject.SetActive(false);
        }
    }

    private void HideEmoji()
    {
        // Removing the TweenRotation component stops the swing so the next ShowEmoji starts from a
        // clean rotation.
        Destroy(m_EmojiImg.GetComponent<TweenRotation>());
        m_EmojiImg.gameObject.SetActive(false);
    }

    private void ShowRank(EMatchBeatRank rank, int count)
    {
        Sprite sprite = GetRankByType(rank);
        if (sprite != null)
        {
            m_RankImg.sprite = sprite;
            m_RankImg.gameObject.SetActive(true);
            // Only Perfect shows a combo count: a count of 3 gives "x3". Other ranks clear the
            // text.
            if (rank == EMatchBeatRank.Perfect)
            {
                m_CountText.text = "x" + count;
            }
            else
            {
                m_CountText.text = string.Empty;
            }
            Invoke("HideRank", 1.0f);
        }
        else
        {
            m_RankImg.gameObject.SetActive(false);
        }
    }

    private void HideRank()
    {
        m_RankImg.gameObject.SetActive(false);
    }

    private Sprite GetEmojiByType(EAutoEmoji emoji)
    {
        string name;
        switch (emoji)
        {
            case EAutoEmoji.Cool: name = "biaoqing_ku"; break;
            case EAutoEmoji.Naughty: name = "biaoqing_ts"; break;
            case EAutoEmoji.Surprised: name = "biaoqing_jk"; break;
            case EAutoEmoji.Tear: name = "biaoqing_ll"; break;
            default: name = string.Empty; break;
        }
        // Returns the first sprite whose asset name equals the mapped name; an unmapped enum
        // value, or a name missing from the array, gives null.
        if (!string.IsNullOrEmpty(name))
        {
            for (int i = 0; i < m_EmojiSprites.Length; i++)
            {
                if (name == m_EmojiSprites[i].name)
                {
                    return m_EmojiSprites[i];
                }
            }
        }
        return null;
    }

    private Sprite GetRankByType(EMatchBeatRank rank)
    {
        string name;
        switch (rank)
        {
            case EMatchBeatRank.Perfect: name = "Kge_perfect"; break;
            case EMatchBeatRank.Great: name = "Kge_great"; break;
            case EMatchBeatRank.Good: name = "Kge_good"; break;
            case EMatchBeatRank.Bad: name = "Kge_bad"; break;
            case EMatchBeatRank.Miss: name = "Kge_miss"; break;
            default: name = string.Empty; break;
        }
        if (!string.IsNullOrEmpty(name))
        {
            for (int i = 0; i < m_RankSprites.Length; i++)
            {
                if (name == m_RankSprites[i].name)
                {
                    return m_RankSprites[i];
                }
            }
        }
        return null;
    }

    private void AddSpriteMaterial()
    {
        // One material is shared by both sprite renderers, and each Start builds new ones.
        Material spriteMaterial = new Material(m_SpriteShader);
        m_EmojiImg.material = spriteMaterial;
        m_RankImg.material = spriteMaterial;
        
        Material textMaterial = new Material(m_TextShader);
        // The text shader samples the font's glyph atlas as _MainTex, so it is copied from the
        // font's own material; both the material and the TextMesh are tinted yellow.
        textMaterial.SetTexture("_MainTex", m_Font.material.mainTexture); 
        textMaterial.color = new Color(1, 1, 0);
        m_CountText.GetComponent<MeshRenderer>().material = textMaterial;
        m_CountText.color = new Color(1, 1, 0);
    }

    void Start()
    {
        m_EmojiImg.gameObject.SetActive(false);
        Destroy(m_EmojiImg.GetComponent<TweenRotation>());
        m_RankImg.gameObject.SetActive(false);
        if (this.GamePlayer != null && this.GamePlayer.PlayerAttr != null)
        {
            // Boys get 0.5 divided by GlobalDefine.s_RoleManScale on each axis, others a flat 0.5;
            // a divisor of 2, for example, would give 0.25.
            this.transform.localScale = 
                this.GamePlayer.PlayerAttr.AttrData.IsBoy() ?
                    new Vector3(0.5f / GlobalDefine.s_RoleManScale, 0.5f / GlobalDefine.s_RoleManScale, 0.5f / GlobalDefine.s_RoleManScale) :
                    new Vector3(0.5f, 0.5f, 0.5f);
        }

        AddSpriteMaterial();
    }

    void OnEnable()
    {
        if (!m_IsEventsRegistered)
        {
            EventManager.AddU2UEventListener<ulong, EAutoEmoji>("U2U_Dance_ShowAutoEmoji", OnShowEmoji);
            EventManager.AddU2UEventListener<ulong, EMatchBeatRank, int>("U2U_Dance_ShowRank", OnShowRank);
            m_IsEventsRegistered = true;
        }
    }

    void OnDisable()
    {
        if (m_IsEventsRegistered)
        {
            // Because listeners are removed on disable, an inactive component misses any emoji or
            // rank events sent meanwhile.
            EventManager.RemoveU2UEventListener<ulong, EAutoEmoji>("U2U_Dance_ShowAutoEmoji", OnShowEmoji);
            EventManager.RemoveU2UEventListener<ulong, EMatchBeatRank, int>("U2U_Dance_ShowRank", OnShowRank);
            m_IsEventsRegistered = false;
        }
    }

    private void OnShowEmoji(ulong playerId, EAutoEmoji emoji)
    {
        // Events are broadcast for every player, so only the one whose RoleId matches reacts;
        // cancelling the older hide first keeps a quick repeat from vanishing early.
        if (this.GamePlayer != null && this.GamePlayer.PlayerAttr.AttrData.RoleId == playerId)
        {
            this.CancelInvoke("HideEmoji");
            this.ShowEmoji(emoji);
        }
    }

    private void OnShowRank(ulong playerId, EMatchBeatRank rank, int count)
    {
        if (this.GamePlayer != null && this.GamePlayer.PlayerAttr.AttrData.RoleId == playerId)
        {
            this.CancelInvoke("HideRank");
            this.ShowRank(rank, count);
        }
    }
}
