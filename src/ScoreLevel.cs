/*
 * Shows a dance grade as a picture by picking one sprite from a serialized list and resizing the
 * image to it.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class ScoreLevel : MonoBehaviour {

    [SerializeField]
    private Image m_ScoreImg = null;
    /// <summary>
    /// Indexed by grade in the fixed order A, B, C, D, S, SS, SSS at positions 0 to 6, so the list
    /// needs seven sprites in that order.
    /// </summary>
    [SerializeField]
    private List<Sprite> m_ScoreSprites = null;

    #region
    public void RefreshUI(EDanceGrade grade) {
        // A grade outside these seven cases leaves the current sprite in place.
        switch (grade) {
            case EDanceGrade.A:
                m_ScoreImg.sprite = m_ScoreSprites[0];
                break;
            case EDanceGrade.B:
                m_ScoreImg.sprite = m_ScoreSprites[1];
                break;
            case EDanceGrade.C:
                m_ScoreImg.sprite = m_ScoreSprites[2];
                break;
            case EDanceGrade.D:
                m_ScoreImg.sprite = m_ScoreSprites[3];
                break;
            case EDanceGrade.S:
                m_ScoreImg.sprite = m_ScoreSprites[4];
                break;
            case EDanceGrade.SS:
                m_ScoreImg.sprite = m_ScoreSprites[5];
                break;
            case EDanceGrade.SSS:
                m_ScoreImg.sprite = m_ScoreSprites[6];
                break;
        }
        // Runs for every grade, so the image always takes the pixel size of whichever sprite it
        // ends up holding.
        m_ScoreImg.SetNativeSize();
    }
    #endregion
}
