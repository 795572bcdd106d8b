/*
 * Shows rank feedback after each round: a particle for the rank, a continuous-perfect counter, and
 * a three-step scale animation of that rank's object. The animation tweens from step one scale to
 * step two scale, holds for the step two duration in a coroutine, then tweens to step three scale
 * and hides. A new rank first ends the previous animation, so normally one rank object shows at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AuditionMatchRank : MonoBehaviour
{
    [SerializeField]
    private Transform[] m_RankTrans = null;
    [SerializeField]
    private Transform m_PerfectCount = null;
    [SerializeField]
    private Text m_PerfectNum = null;
    [SerializeField]
    private ParticleSystem m_PerfectParticle = null;
    [SerializeField]
    private ParticleSystem m_GreatParticle = null;
    [SerializeField]
    private ParticleSystem m_GoodParticle = null;
    [SerializeField]
    private ParticleSystem m_LoveParticel = null;
    [SerializeField]
    private Vector3 m_StepOneScale = Vector3.one;
    [SerializeField]
    private Vector3 m_StepTwoScale = Vector3.one;
    [SerializeField]
    private Vector3 m_StepThreeScale = Vector3.one;
    [SerializeField]
    private float m_StepOneDuration = 0.15f;
    [SerializeField]
    private float m_StepTwoDuration = 0.3f;
    [SerializeField]
    private float m_StepThreeDuration = 0.15f;

    private Transform m_ActiveRank = null;
    private Coroutine m_StepTwoCrut = null;

    public void RoundFinishRank(EMatchBeatRank eBeatRank, int nContiCount, bool IsLoveSection = false)
    {
        // Miss and Bad play no particle; the love particle plays only alongside Good, Great or
        // Perfect in a love section.
        ClearStep();
        //特效
        if (eBeatRank == EMatchBeatRank.Good)
        {
            m_GoodParticle.Play();
            if (IsLoveSection)
            {
                m_LoveParticel.Play();
            }
        }
        else if (eBeatRank == EMatchBeatRank.Great)
        {
            m_GreatParticle.Play();
            if (IsLoveSection)
            {
                m_LoveParticel.Play();
            }
        }
        else if (eBeatRank == EMatchBeatRank.Perfect)
        {
            m_PerfectParticle.Play();
            if (IsLoveSection)
            {
                m_LoveParticel.Play();
            }
        }

        // The counter appears only for a positive count; the control passes 0 for non-perfect
        // rounds, so the counter stays hidden after the last cleanup.
        if (nContiCount > 0)
        {
            m_PerfectNum.text = nContiCount.ToString();
            m_PerfectCount.gameObject.SetActive(true);
        }

        // The array is indexed by the rank's numeric value, so its order must match
        // EMatchBeatRank, Miss included.
        m_ActiveRank = m_RankTrans[(int)eBeatRank];
        StartStepOne();
    }

    private void ClearStep()
    {
        // Stops a pending hold and runs the final step at once; tweens already running are not
        // stopped here.
        if (m_ActiveRank != null)
        {
            if (m_StepTwoCrut != null)
            {
                StopCoroutine(m_StepTwoCrut);
                m_StepTwoCrut = null;
            }

            RankStepThreeFinish();
        }
    }

    private void StartStepOne()
    {
        if (m_ActiveRank != null)
        {
            m_ActiveRank.localScale = m_StepOneScale;
            m_ActiveRank.gameObject.SetActive(true);
            TweenScale.Tween(m_ActiveRank.gameObject, m_StepTwoScale, EaseType.Linear, LoopType.None, m_StepOneDuration, RankStepOneFinish);
        }
    }

    private IEnumerator StartStepTwo()
    {
        if (m_ActiveRank != null)
        {
            // The active rank is checked before the wait, not after it.
            yield return new WaitForSeconds(m_StepTwoDuration);
            StartStepThree();
        }        
    }

    private void StartStepThree()
    {
        if (m_ActiveRank != null)
        {
            TweenScale.Tween(m_ActiveRank.gameObject, m_StepThreeScale, EaseType.Linear, LoopType.None, m_StepThreeDuration, RankStepThreeFinish);
        }
    }

    private void RankStepOneFinish()
    {
        // Keeps the coroutine handle so ClearStep can stop the hold early.
        m_StepTwoCrut = StartCoroutine(StartStepTwo());
    }

    private void RankStepThreeFinish()
    {
        // Assumes an active rank; ClearStep checks for one before calling this.
        m_ActiveRank.gameObject.SetActive(false);
        m_ActiveRank = null;
        m_PerfectCount.gameObject.SetActive(false);
    }
};
