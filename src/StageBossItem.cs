/*
 * Stage marker for dance stages. It shows a boss head, a stage number such as "2-3", and a row of
 * star objects. When DramaLogic holds a first-place entry for the stage, that player's face is
 * shown through the FaceItem two levels above the head image. Otherwise the boss head sprite is
 * loaded from its atlas in a coroutine run on the main game object. OnDisable stops that coroutine
 * and releases the atlas.
 */
using Protocols;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageBossItem : StageBaseItem
{
    [SerializeField]
    private Image m_ImgBossHead;
    [SerializeField]
    private GameObject[] m_GOStars;
    [SerializeField]
    private Text m_StageId;

    /// <summary>
    /// Atlas holding the boss head; released in OnDisable.
    /// </summary>
    AtlasLoader mAtlasLoader = null;
    /// <summary>
    /// The coroutine runs on GameMain.maingame, not on this component, so disabling this object
    /// does not end it by itself. OnDisable stops it explicitly.
    /// </summary>
    Coroutine mCoroutine;

    public override EDramaStageType mStageType { get { return StaticData.EDramaStageType.Dance; } }


    public override void InitStage(StaticData.DramaStageEntry stageEntry)
    {
        base.InitStage(stageEntry);
        int campStagNum = 0;
        int stagenum = 0;
        // With no first-place table, or no entry in it for this stage, the boss head is loaded
        // instead.
        if (DramaLogic.Instance.m_DicStageNo1 != null)
        {
            if (DramaLogic.Instance.m_DicStageNo1.ContainsKey(stageEntry.Id))
            {
                // The FaceItem sits on the head image's grandparent object.
                FaceItem changeFace =
                    m_ImgBossHead.transform.parent.parent.gameObject.
                    GetComponent<FaceItem>();

                changeFace.InitImageItem(DramaLogic.Instance.m_DicStageNo1[stageEntry.Id].RoleId,
                    DramaLogic.Instance.m_DicStageNo1[stageEntry.Id].Sex,
                    DramaLogic.Instance.m_DicStageNo1[stageEntry.Id].HeadIcon,
                    DramaLogic.Instance.m_DicStageNo1[stageEntry.Id].HeadFrameID);
            }
            else
            {
                DramaBossConf bossConf = DramaLogic.Instance.GetDramaBossConfByBossId(stageEntry.BossID);
                if (bossConf != null)
                {
                    mCoroutine = GameMain.maingame.StartCoroutine(LoadHeadIcon(bossConf));
                }
            }
        }
        else
        {
            DramaBossConf bossConf = DramaLogic.Instance.GetDramaBossConfByBossId(stageEntry.BossID);
            if (bossConf != null)
            {
                mCoroutine = GameMain.maingame.StartCoroutine(LoadHeadIcon(bossConf));
            }
        }

        // The label is camp number, a dash, then stage number, both counted from 1. The stage
        // number is the stage's place in its camp's list; the camp number is the camp id's place
        // in a drama's camp list. For example, the third stage of the second camp shows "2-3".
        // Either number stays 0 when not found. When the camp id appears in several dramas, the
        // last match wins.
        List<DramaStageEntry> _CampList = DramaLogic.Instance.GetStageEntryListByCampId(stageEntry.CampId);
        List<DramaEntry> _AllCampList = DramaLogic.Instance.GetDramaEntrys();

        if (_CampList != null && _AllCampList != null)
        {
            for (int i = 0; i < _CampList.Count; i++)
            {
                if (_CampList[i].Id == stageEntry.Id)
                {
                    stagenum = i + 1;
                }
            }

            for (int i = 0; i < _AllCampList.Count; i++)
            {
                List<int> _CIdList = _AllCampList[i].GetCampList();
                for (int j = 0; j < _CIdList.Count; j++)
                {
                    if (_CIdList[j] == stageEntry.CampId)
                    {
                        campStagNum = j + 1;
                    }
                }

            }
        }

        m_StageId.text = campStagNum + "-" + stagenum;

        // Stars start hidden, and RefreshStage turns them on from the server data.
        for (int i = 0; i < m_GOStars.Length; i++)
        {
            m_GOStars[i].SetActive(false);
        }
    }

    public override void RefreshStage(Protocols.StageDataInfo stageinfo)
    {
        base.RefreshStage(stageinfo);
        // The first-place face is checked again on each refresh, so it follows the table's current
        // contents.
        if (DramaLogic.Instance.m_DicStageNo1 != null)
        {
            if (DramaLogic.Instance.m_DicStageNo1.ContainsKey(stageinfo.StageId))
            {
                FaceItem changeFace = m_ImgBossHead.transform.parent.parent.gameObject.GetComponent<FaceItem>();
                changeFace.InitImageItem(DramaLogic.Instance.m_DicStageNo1[stageinfo.StageId].RoleId,
                    DramaLogic.Instance.m_DicStageNo1[stageinfo.StageId].Sex,
                    DramaLogic.Instance.m_DicStageNo1[stageinfo.StageId].HeadIcon,
                    DramaLogic.Instance.m_DicStageNo1[stageinfo.StageId].HeadFrameID);
            }
        }


        // Star i is shown when i is below the Star value. With 3 star objects and Star 2, the
        // first two show; any value above the count shows all, and 0 or less shows none.
        for (int i = 0; i < m_GOStars.Length; i++)
        {
            if (i < stageinfo.Star)
            {
                m_GOStars[i].SetActive(true);
            }
            else
            {
                m_GOStars[i].SetActive(false);
            }
        }
    }


    //加载怪物头像
    private IEnumerator LoadHeadIcon(DramaBossConf bossConf)
    {
        // Polls once per frame until the atlas is ready, then sets the head sprite by name.
        mAtlasLoader = AtlasLoader.LoadAtlas(bossConf.Atlas);
        while (!mAtlasLoader.AssetReady)
        {
            yield return null;
        }

        m_ImgBossHead.sprite = mAtlasLoader.GetSprite(bossConf.HeadIcon);
    }


    void OnDisable()
    {
        // The coroutine is stopped before the loader is released and cleared, so it cannot reach a
        // released loader.
        if (mCoroutine != null)
        {
            GameMain.maingame.StopCoroutine(mCoroutine);
            mCoroutine = null;
        }

        if (mAtlasLoader != null)
        {
            mAtlasLoader.ReleaseAtlas();
            mAtlasLoader = null;
        }
    }
}
