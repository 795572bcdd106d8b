/*
 * Animates a timing circle whose rect size eases from a start scale to m_ToScale, then deactivates
 * it after a hide delay. EnableCircle sets the timing and start scale and captures the rect's size
 * on first use. Update scales the rect by elapsed Time.time and, on reaching the target, calls
 * CircleScaleFinish, which starts the hide countdown and may advance the tutorial. After that,
 * Update only checks whether the hide delay has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class OsuTimeCircle : MonoBehaviour
{
    [SerializeField]
    private Vector2 m_ToScale;
    [SerializeField]
    private Sprite[] m_BasicCircleSprites;
    [SerializeField]
    private RectTransform m_CircleRect;

    private Vector2 m_FromScale = Vector2.one;
    private bool m_bScalerInited = false;
    private bool m_bScalerFinished = false;

    private float m_fStartTime = 0f;
    private float m_fCircleTime = 0f;
    private float m_fHideTime = 0f;
    private float m_fHideDuration = 0f;

    private float m_fOriginWidth = 0f;
    private float m_fOriginHeight = 0f;

    void Update()
    {
        if (m_bScalerFinished)
        {
            CheckToHide();
        }
        else if (m_bScalerInited)
        {
            float fSpendTime = Time.time - m_fStartTime;
            Vector2 currentScale = CalCircleScale(fSpendTime / m_fCircleTime);
            UpdateCircleSize(currentScale);

            // Reliable because CalCircleScale clamps progress to 1, where the ease returns the end
            // value, and Vector2 == tolerates tiny float differences.
            if (currentScale == m_ToScale)
            {
                CircleScaleFinish();
            }
        }
    }

    public void EnableCircle(float fScaleDuration, float fSkipTime,
        float fHideDuration, int isGoingToShowTime = -1)
    {
        // A negative skip, or one at least as long as the duration, leaves the circle untouched.
        if (fSkipTime >= 0f && fScaleDuration > fSkipTime)
        {
            m_bScalerFinished = false;
            m_fStartTime = Time.time;
            m_fHideTime = 0f;
            m_fHideDuration = fHideDuration;

            m_fCircleTime = fScaleDuration - fSkipTime;
            // The start scale shrinks in proportion to the skipped part: duration 1.2 with skip
            // 0.3 gives 0.9 s of scaling from scale 0.75.
            m_FromScale = Vector2.one * m_fCircleTime / fScaleDuration;

            // The default -1 keeps the current sprite; 0 or 1 picks that sprite, but only when
            // exactly two are assigned.
            if (isGoingToShowTime == 0 || isGoingToShowTime == 1)
            {
                if (m_BasicCircleSprites != null && m_BasicCircleSprites.Length == 2)
                {
                    Image m_CircleImage = GetComponent<Image>();
                    if (isGoingToShowTime == 1)
                    {
                        m_CircleImage.sprite = m_BasicCircleSprites[1];
                    }
                    else
                    {
                        m_CircleImage.sprite = m_BasicCircleSprites[0];
                    }
                    m_CircleImage.SetNativeSize();
                }
            }

            // The base size is captured once, so later enables, including after SetNativeSize,
            // keep scaling from the first measured size.
            if (!m_bScalerInited)
            {
                m_bScalerInited = true;
                m_fOriginWidth = m_CircleRect.rect.width;
                m_fOriginHeight = m_CircleRect.rect.height;
            }
            UpdateCircleSize(m_FromScale);
            gameObject.SetActive(true);
        }
    }

    public void DisableCircle()
    {
        gameObject.SetActive(false);
    }

    private void CircleScaleFinish()
    {
        m_bScalerFinished = true;
        m_fHideTime = Time.time;
        CheckToHide();

        // Reaching the target during one of these tutorial steps advances the tutorial;
        // NoviceTeachLogic.Instance is read on every finish.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuUpdateOneClick ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuUpdateMultiClickFirst ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuUpdateMultiClickSecond ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuUpdateOneSlide ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuUpdateLongPress)
        {
            NoviceTeachLogic.Instance.NextStep();
        }
    }

    private void CheckToHide()
    {
        // With a hide duration of 0, the circle is disabled in the same frame that the scaling
        // ends.
        float fHideCount = Time.time - m_fHideTime;
        if (fHideCount >= m_fHideDuration)
        {
            DisableCircle();
        }
    }

    private void UpdateCircleSize(Vector2 rectScale)
    {
        m_CircleRect.sizeDelta = new Vector2(
            rectScale.x * m_fOriginWidth, rectScale.y * m_fOriginHeight);
    }

    private Vector2 CalCircleScale(float fPercent)
    {
        if (fPercent > 1f)
        {
            fPercent = 1f;
        }

        return new Vector2()
        {
            x = EaseOutQuad(m_FromScale.x, m_ToScale.x, fPercent),
            y = EaseOutQuad(m_FromScale.y, m_ToScale.y, fPercent),
        };
    }

    private float EaseOutQuad(float start, float end, float value)
    {
        end -= start;
        // Equals start + d*(2v - v^2) with d = end - start, so halfway through the time it has
        // covered 75% of the distance.
        return -end * value * (value - 2) + start;
    }
}
