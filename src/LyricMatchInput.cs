/*
 * Turns raw left and right presses into the presses the lyric tracks receive. In normal mode each
 * press passes straight through. In mix mode the first key is held so that the opposite key,
 * pressed soon after, is reported as one LRMix press. A held key is released as a single ordinary
 * press on key up or once the threshold elapses. RegistLyricInput must be called before any press
 * is handled.
 */
using UnityEngine;

public class LyricMatchInput
{
    /// <summary>
    /// Time allowed for the second key to arrive, in the same units as the times passed in.
    /// </summary>
    private float m_fInputThreshold = 10.0f;

    private bool m_bMixInput = false;
    private ELyricInputType m_eInputCacheKey = ELyricInputType.None;
    private float m_fInputCacheTime = 0.0f;

    private LyricPressDown m_LyricPressDown;
    private LyricPressUp m_LyricPressUp;

    public LyricMatchInput()
    {

    }

    public void RegistLyricInput(LyricPressDown keyPressDown, LyricPressUp keyPressUp)
    {
        m_LyricPressDown = keyPressDown;
        m_LyricPressUp = keyPressUp;
    }

    public void ResetLyricInput(bool bMixInput)
    {
        m_bMixInput = bMixInput;
        ClearInputCache();
    }

    /// <summary>
    /// Releases a held key as an ordinary press once more than the threshold has passed since it
    /// went down; the cache is cleared before the callback runs.
    /// </summary>
    public void UpdateLyricInput(float fCurrentTime)
    {
        if (m_eInputCacheKey != ELyricInputType.None)
        {
            if (m_fInputCacheTime + m_fInputThreshold < fCurrentTime)
            {
                ELyricInputType eHeldKey = m_eInputCacheKey;
                ClearInputCache();
                m_LyricPressDown(eHeldKey);
            }
        }
    }

    /// <summary>
    /// While a key is held, only the opposite key does anything: it fires LRMix and clears the
    /// cache, and a repeat of the same key is ignored.
    /// </summary>
    public void HandlePressDown(ELyricInputType eInputKey, float fInputTime)
    {
        if (m_eInputCacheKey == ELyricInputType.None)
        {
            if (m_bMixInput)
            {
                m_eInputCacheKey = eInputKey;
                m_fInputCacheTime = fInputTime;
            }
            else
            {
                m_LyricPressDown(eInputKey);
            }
        }
        else if (m_eInputCacheKey == ELyricInputType.Left && eInputKey == ELyricInputType.Right)
        {
            m_LyricPressDown(ELyricInputType.LRMix);
            ClearInputCache();
        }
        else if (m_eInputCacheKey == ELyricInputType.Right && eInputKey == ELyricInputType.Left)
        {
            m_LyricPressDown(ELyricInputType.LRMix);
            ClearInputCache();
        }
    }

    /// <summary>
    /// Releasing the held key before its partner arrives sends the delayed press first, so the
    /// track still sees a down before the up.
    /// </summary>
    public void HandlePressUp(ELyricInputType eInputKey)
    {
        if (m_eInputCacheKey != ELyricInputType.None && m_eInputCacheKey == eInputKey)
        {
            ELyricInputType eHeldKey = m_eInputCacheKey;
            ClearInputCache();
            m_LyricPressDown(eHeldKey);
        }
        m_LyricPressUp(eInputKey);
    }

    private void ClearInputCache()
    {
        m_eInputCacheKey = ELyricInputType.None;
        m_fInputCacheTime = 0.0f;
    }
}
