/*
 * Fills one player card on a stage marker with a head icon, a gender badge, the player's name, a
 * row of star notes and a score label. Refresh fills and shows the card. RefreshScore is separate
 * so the score can change without refilling the rest.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GBStageInfoBrief : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_NoteObjs;
    [SerializeField]
    private Text m_PlayerName;
    [SerializeField]
    private FaceItem m_Head;
    [SerializeField]
    private Text m_ScoreText;
    [SerializeField]
    private RectTransform m_BG;
    [SerializeField]
    private Image m_SexImg;
    [SerializeField]
    private Sprite[] m_SexSprites;

    /// <summary>
    /// Returns the background's sizeDelta. The control adds its y to the card's position to find
    /// the card's top edge.
    /// </summary>
    public Vector2 GetSize()
    {
        return m_BG.sizeDelta;
    }

    public void HideView()
    {
        base.gameObject.SetActive(false);
    }

    public void Refresh(StageIconPlayerInfo info, int stars)
    {
        m_Head.InitImageItem(info.playerInfo.id, info.playerInfo.sex, info.playerInfo.headIcon, info.playerInfo.headFrameID);
        // Sprite 0 is used for male players and sprite 1 for every other sex value.
        if (info.playerInfo.sex == ESex.Male)
        {
            m_SexImg.sprite = m_SexSprites[0];
        }
        else
        {
            m_SexImg.sprite = m_SexSprites[1];
        }
        SetNote(stars);
        m_PlayerName.text = info.playerInfo.name;
        base.gameObject.SetActive(true);
    }

    public void RefreshScore(int score)
    {
        m_ScoreText.text = score.ToString();
    }

    /// <summary>
    /// Shows the first stars note objects and hides the rest. With 3 notes and stars 2, notes 0 and
    /// 1 are shown and note 2 is hidden.
    /// </summary>
    private void SetNote(int stars)
    {
        for (int i = 0; i < stars; i++)
        {
            m_NoteObjs[i].SetActive(true);
        }
        if (stars < m_NoteObjs.Length)
        {
            for (int i = stars; i < m_NoteObjs.Length; i++)
            {
                m_NoteObjs[i].SetActive(false);
            }
        }
    }

    public void SetScoreObjVisible(bool isVisible)
    {
        m_ScoreText.text = string.Empty;
        m_ScoreText.gameObject.SetActive(true);
    }
}
