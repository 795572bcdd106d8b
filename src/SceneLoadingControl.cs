/*
 * Reference-counted scene-loading overlay, kept across scene loads and hidden at start. Every show
 * call must be matched by a hide, and HideViolently closes it at once by resetting the count.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;

public class SceneLoadingControl : MonoBehaviour
{
    #region Field

    [SerializeField]
    private Text m_LoadingTip;

    private int m_nInUsing;
    
    #endregion // Field


    #region Method

    void Awake()
    {
        DontDestroyOnLoad(this);
        gameObject.SetActive(false);
    }

    #region Public

    public void ShowLoading(bool bShow)
    {
        if (bShow)
        {
            ShowOne();
        }
        else
        {
            HideOne();
        }
    }

    public void HideViolently()
    {
        HideAll();
    }

    #endregion // Public

    #region Private
    
    private void ShowOne()
    {
        // When the overlay is already showing, a show only raises the count, e.g. from 1 to 2.
        if (m_nInUsing > 0)
        {
            m_nInUsing++;
            return;
        }

        gameObject.SetActive(true);
        m_nInUsing = 1;
    }

    private void HideOne()
    {
        // Never goes below zero, so an unmatched hide just keeps the overlay closed.
        if (m_nInUsing > 0)
        {
            m_nInUsing--;
        }
        if (m_nInUsing <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void HideAll()
    {
        m_nInUsing = 0;
        gameObject.SetActive(false);
    }
    #endregion // Private

    #endregion // Method
}
