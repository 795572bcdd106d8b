/*
 * Drives an idle animation cycle with optional heart effects. Init stores the type and starts
 * PrepareAnimationAndEffect, which loads the clips, registers three wait clips, starts the looping
 * one, loads two heart effects and finally calls Play. Play picks the next variation from
 * m_CurType and schedules it after a random delay. Each variation shows its effect, queues the
 * looping clip back and calls Play again after its own length, so the cycle repeats. RefreshAni
 * changes the type and cancels pending calls, and Clear destroys the effects and releases the
 * loaded assets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 丘鼻特
/// </summary>
public class QiubiteAni : MonoBehaviour
{
    private Animation m_OwnerAni;
    private GameObject m_Effect2;
    private GameObject m_Effect3;
    /// <summary>
    /// Fetched from the same object on first use and cached.
    /// </summary>
    public Animation OwnerAni
    {
        get
        {
            if (m_OwnerAni == null)
            {
                m_OwnerAni = gameObject.GetComponent<Animation>();
            }
            return m_OwnerAni;
        }
    }
    public bool IsPlaying(string name)
    {
        return OwnerAni.IsPlaying(name);
    }
    public void Stop(string name)
    {
        OwnerAni.Stop(name);
    }
    public void Stop()
    {
        OwnerAni.Stop();
    }
    public void AddWait1Animation()
    {
        // The clip name comes from AnimationLoader. All three wait clips sit on layer 1 with full
        // weight, so they override layer 0; only the first one loops.
        string waitName1 = AnimationLoader.GetQiubiteWait1Ani();
        AnimationClip st = AnimationLoader.GetAnimation(waitName1);
        if (st != null)
        {
            OwnerAni.AddClip(st, waitName1);
            OwnerAni[waitName1].wrapMode = WrapMode.Loop; // 一直循环
            OwnerAni[waitName1].layer = 1; // 设置层级为1，说明比layer = 0的动画层级优先级高
            OwnerAni[waitName1].weight = 1f; // 设置权重为1
        }
        else
        {
            GlobalFunc.LogError("没有加载到这个资源：" + waitName1);
        }
    }
    public void AddWait2Animation()
    {
        string waitName2 = AnimationLoader.GetQiubiteWait2Ani();
        AnimationClip st = AnimationLoader.GetAnimation(waitName2);
        if (st != null)
        {
            OwnerAni.AddClip(st, waitName2);
            // Plays once; PlayWait2 queues the looping clip to follow it.
            OwnerAni[waitName2].wrapMode = WrapMode.Once;
            OwnerAni[waitName2].layer = 1; // 设置层级为1，说明比layer = 0的动画层级优先级高
            OwnerAni[waitName2].weight = 1f; // 设置权重为1
        }
        else
        {
            GlobalFunc.LogError("没有加载到这个资源：" + waitName2);
        }
    }
    public void AddWait3Animation()
    {
        string waitName3 = AnimationLoader.GetQiubiteWait3Ani();
        AnimationClip st = AnimationLoader.GetAnimation(waitName3);
        if (st != null)
        {
            OwnerAni.AddClip(st, waitName3);
            OwnerAni[waitName3].wrapMode = WrapMode.Once; 
            OwnerAni[waitName3].layer = 1; // 设置层级为1，说明比layer = 0的动画层级优先级高
            OwnerAni[waitName3].weight = 1f; // 设置权重为1
        }
        else
        {
            GlobalFunc.LogError("没有加载到这个资源：" + waitName3);
        }
    }

    /// <summary>
    /// Steps the loader's iterator by hand, waiting one frame per step, so the clips exist before
    /// AddClip. The looping clip starts before the effects load, and Play runs last because the
    /// variations use m_Effect2 and m_Effect3.
    /// </summary>
    public IEnumerator PrepareAnimationAndEffect()
    {
        var itor = AnimationLoader.LoadQiubiteAni();
        while (itor.MoveNext() == true)
        {
            yield return null;
        }
        AddWait1Animation();
        AddWait2Animation();
        AddWait3Animation();

        PlayWait1();

        // Emptied first, so the list holds this run's two loaders for Clear to release.
        m_EffectLoaderList.Clear();

        itor = LoadEffect(EQiubiteAnimationType.wait2, "fx_qiubite_heart01");
        while (itor.MoveNext() == true)
        {
            yield return null;
        }
        itor = LoadEffect(EQiubiteAnimationType.wait3, "fx_qiubite_heart02");
        while (itor.MoveNext() == true)
        {
            yield return null;
        }
        Play();
    }

    private List<EffectLoader> m_EffectLoaderList = new List<EffectLoader>();
    private List<ParticleSystem> m_EffectList2 = new List<ParticleSystem>();
    private List<ParticleSystem> m_EffectList3 = new List<ParticleSystem>();

    private IEnumerator LoadEffect(EQiubiteAnimationType type,string effectName)
    {
        // The particle list for this type is rebuilt from the newly cloned effect.
        if (type == EQiubiteAnimationType.wait2)
        {
            m_EffectList2.Clear();
        }
        else if(type == EQiubiteAnimationType.wait3)
        {
            m_EffectList3.Clear();
        }

        if (!string.IsNullOrEmpty(effectName))
        {
            EffectLoader m_EffectLoader = EffectLoader.LoadEffect(effectName);
            m_EffectLoaderList.Add(m_EffectLoader);
            while (m_EffectLoader.AssetReady == false)
            {
                yield return null;
            }
            // Of the cloned objects, only the one named like the effect is kept and the rest are
            // destroyed. The kept one is parented here, put on the UI body layer, has its particle
            // systems collected, and stays inactive until a variation plays.
            List<GameObject> effectList = m_EffectLoader.CloneEffect();
            for (int i = 0;i< effectList.Count;i++)
            {
                if (effectList[i].name!=effectName)
                {
                    Destroy(effectList[i]);
                }
                else
                {
                    GlobalFunc.SetLayer(effectList[i], EGameLayer.Player_UIBody, true);
                    effectList[i].transform.SetParent(transform);
                    effectList[i].transform.localPosition = Vector3.zero;
                    if (type == EQiubiteAnimationType.wait2)
                    {
                        m_Effect2 = effectList[i];
                        m_EffectList2.AddRange(effectList[i].GetComponentsInChildren<ParticleSystem>());
                    }
                    if (type == EQiubiteAnimationType.wait3)
                    {
                        m_Effect3 = effectList[i];
                        m_EffectList3.AddRange(effectList[i].GetComponentsInChildren<ParticleSystem>());
                    }

                    effectList[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Read by Play. Init sets it before preparation finishes, so the first Play already uses it.
    /// </summary>
    public EQiubiteAnimationType m_CurType;

    public void Init(EQiubiteAnimationType type)
    {
        m_CurType = type;
        StartCoroutine(PrepareAnimationAndEffect());
    }

    public void RefreshAni(EQiubiteAnimationType type)
    {
        m_CurType = type;
        // Cancelling every pending call leaves a single scheduled chain after the type changes.
        CancelInvoke("Play");
        CancelInvoke("PlayWait2");
        CancelInvoke("PlayWait3");
        Play();
    }

    private void Play()
    {
        switch (m_CurType)
        {
            case EQiubiteAnimationType.wait2:
                Invoke("PlayWait2", GetRandomInterval());
                break;
            case EQiubiteAnimationType.wait3:
                // For wait3, Random.value above 0.3 (about 70 percent of the time) schedules the
                // third clip, and otherwise the second. Any other type only loops the first clip
                // and schedules nothing.
                if (UnityEngine.Random.value > 0.3f)
                {
                    Invoke("PlayWait3", GetRandomInterval());
                }
                else
                {
                    Invoke("PlayWait2", GetRandomInterval());
                }
                break;
            default:
                PlayWait1();
                break;
        }

    }

    private float GetRandomInterval()
    {
        // This is the integer overload with an exclusive maximum, so the delay is 3, 4, 5 or 6
        // seconds.
        return UnityEngine.Random.Range(3, 7);
    }

    private void PlayWait1()
    {
        OwnerAni.CrossFade(AnimationLoader.GetQiubiteWait1Ani());
    }
    private void PlayWait2() {
        OwnerAni.CrossFade(AnimationLoader.GetQiubiteWait2Ani());

        PlayEffect2();

        // Hiding the effect and rescheduling Play are both timed to the clip's length, and the
        // looping clip is queued to follow once this clip completes.
        Invoke("HideEffect2", OwnerAni[AnimationLoader.GetQiubiteWait2Ani()].length);

        Invoke("Play", OwnerAni[AnimationLoader.GetQiubiteWait2Ani()].length);
        OwnerAni.CrossFadeQueued(AnimationLoader.GetQiubiteWait1Ani(), 0f, QueueMode.CompleteOthers);
    }

    private void PlayWait3()
    {
        OwnerAni.CrossFade(AnimationLoader.GetQiubiteWait3Ani());

        PlayEffect3();

        Invoke("HideEffect3", OwnerAni[AnimationLoader.GetQiubiteWait3Ani()].length);

        Invoke("Play", OwnerAni[AnimationLoader.GetQiubiteWait3Ani()].length);
        OwnerAni.CrossFadeQueued(AnimationLoader.GetQiubiteWait1Ani(), 0f, QueueMode.CompleteOthers);
    }

    private void PlayEffect2()
    {
        m_Effect2.SetActive(true);
        for (int i = 0; i < m_EffectList2.Count; i++)
        {
            // Stop followed by Play restarts each particle system from the beginning, even if it
            // is still emitting.
            m_EffectList2[i].Stop();
            m_EffectList2[i].Play();
        }
    }
    private void PlayEffect3()
    {
        m_Effect3.SetActive(true);
        for (int i = 0; i < m_EffectList3.Count; i++)
        {
            m_EffectList3[i].Stop();
            m_EffectList3[i].Play();
        }
    }

    private void HideEffect2()
    {
        m_Effect2.SetActive(false);
    }
    private void HideEffect3()
    {
        m_Effect3.SetActive(false);
    }

    public void Clear()
    {
        if (m_Effect2!=null)
        {
            Destroy(m_Effect2);
        }
        if (m_Effect3 != null)
        {
            Destroy(m_Effect3);
        }
        // Releases every loader kept from the last preparation run, then the loaded clips.
        for (int i = 0; i < m_EffectLoaderList.Count; i++)
        {
           m_EffectLoaderList[i].ReleaseEffect();
        }
        AnimationLoader.ReleaseQiubiteAni();
    }
}
