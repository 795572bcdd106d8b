/*
 * Reference-counted full-screen loading overlay that persists across scene loads and starts
 * hidden. Each ShowLoading(true) must be matched by a ShowLoading(false); e.g. two shows and one
 * hide leave it visible, and a second hide closes it.
 */
using UnityEngine;

public class LoadingControl : MonoBehaviour
{
    #region Field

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

    /// <summary>
    /// Closes the overlay and resets the count, however many shows are still open.
    /// </summary>
    public void HideViolently()
    {
        HideAll();
    }

    #endregion // Public

    #region Private

    private void ShowOne()
    {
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
        // Extra hides leave the count at zero instead of going below it.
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
