/*
 * Base for one stage marker on a drama map. InitStage records the stage id, logs an error when the
 * subclass's stage type differs from the config, and greys the marker. RefreshStage removes the
 * grey and lights the attached points once the stage counts as finished. A click sets the current
 * stage id and broadcasts a stage click event.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

public abstract class StageBaseItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_GOGrayMask;

    public abstract EDramaStageType mStageType { get; }
    public int mStageIndex { get; set; }          //关卡Id
    /// <summary>
    /// Points are added through AttachPoint and never removed here. RefreshStage lights or dims all
    /// of them together.
    /// </summary>
    public List<DramaPointItem> mPointList = new List<DramaPointItem>();

    public virtual void InitStage(StaticData.DramaStageEntry stageEntry)
    {
        mStageIndex = stageEntry.Id;
        if (mStageType != (EDramaStageType)stageEntry.Type)
        {
            GlobalFunc.LogError("EDramaStageType error!!!!!  " + gameObject.name + "   " + mStageIndex + "   " + mStageType);
        }

        // Every stage starts greyed until RefreshStage finds it finished.
        m_GOGrayMask.SetActive(true);
    }

    public void AttachPoint(DramaPointItem item)
    {
        mPointList.Add(item);
    }

    public virtual void RefreshStage(Protocols.StageDataInfo stageinfo)
    {
        bool isFinished = DramaLogic.Instance.JudgeStageFinishStatus(stageinfo.StageId);
        // The same finished flag drives both the mask and every point, so they always agree.
        m_GOGrayMask.SetActive(!isFinished);

        for (int i = 0; i < mPointList.Count; i++)
        {
            mPointList[i].LightPoint(isFinished);
        }
    }

    public void OnClickShow()
    {
        // The current stage id is set before the broadcast, so a listener that reads it gets the
        // clicked stage.
        DramaLogic.Instance.m_CurStageId = mStageIndex;
        EventManager.BroadcastU2UEvent("U2U_Drama_ClickStage", mStageIndex, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
