/*
 * Turns animation clip names into .ani bundle paths and keeps one loader per resolved path in a
 * static cache. A repeat request adds a use to the cached loader instead of building a new one.
 * Scene coroutines request batches of clips, keep the loaders in static lists or a queue, and
 * yield once per frame until every loader reports AssetReady. Each batch has a Release method that
 * drops one use per stored loader and empties that collection, so each Load call is meant to be
 * paired with its Release. When the base class reports a loader useless, the loader removes itself
 * from the cache.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 动画材质Loader
public class AnimationLoader : AssetLoader
{
    //所有材质集
    private static Dictionary<string, AnimationLoader> s_AllAnimation = new Dictionary<string, AnimationLoader>();
    /// <summary>
    /// Each list below holds the loaders that one Load coroutine requested, so the matching Release
    /// drops exactly those uses. Entries stay until that Release clears the list, and a second Load
    /// before the Release appends to it.
    /// </summary>
    private static List<AnimationLoader> s_MoveAnimationList = new List<AnimationLoader>();
    private static List<AnimationLoader> s_WeddingOutAniList = new List<AnimationLoader>();
    private static List<AnimationLoader> s_WeddingInAniList = new List<AnimationLoader>();
    private static List<AnimationLoader> s_WaitRoomAniList = new List<AnimationLoader>();
    private static List<AnimationLoader> s_PersonalBoardAniList = new List<AnimationLoader>();

    private static List<AnimationLoader> s_NoviceTeachAniList = new List<AnimationLoader>();
    private static List<AnimationLoader> s_ExhibitionAnilist = new List<AnimationLoader>();
    private static List<AnimationLoader> s_QiubiteAniList = new List<AnimationLoader>();
    /// <summary>
    /// Filled one loader at a time by LoadTeamDanceExtraAni and drained by
    /// ReleaseTeamDanceExtraAni.
    /// </summary>
    private static Queue<AnimationLoader> s_DanceAniLoader = new Queue<AnimationLoader>();

    // 私有的构造函数
    private AnimationLoader( string strAnimationName, string strAnimationPath )
        : base( strAnimationPath )
    {
    }

    // 创建
    public static AnimationLoader LoadAnimation( string strAnimationName )
    {
        AnimationLoader animationLoader = null;
        // The name is lowercased, so "T_Walk_Boy" resolves to AppDir + s_AniMidDir +
        // "/t_walk_boy.ani".
        string path = GlobalDefine.AppDir + GlobalDefine.s_AniMidDir + "/" + strAnimationName.ToLower() + ".ani";
        
        
        // The BakDir path is used without an existence check. The cache key is whichever path was
        // chosen, so a file that appears under AppDir later resolves to a new key.
        if(!File.Exists(path))
        {
            path = GlobalDefine.BakDir + GlobalDefine.s_AniMidDir + "/" + strAnimationName.ToLower() + ".ani";
        }
        
        // A cache hit only adds a use. A new loader is just constructed and registered under the
        // resolved path.
        if(s_AllAnimation.ContainsKey(path))
        {
            animationLoader = s_AllAnimation[path];
            animationLoader.AssetInUse();
        }
        else
        {
            animationLoader = new AnimationLoader(strAnimationName, path);
            s_AllAnimation.Add(path, animationLoader);
        }
        return animationLoader;
    }
    // 删除
    public void ReleaseAnimation()
    {
        // Drops one use. When the base reports the loader useless, OnLoaderUseless takes it out of
        // the cache.
        AssetNoUse();
    }
    public AnimationClip GetAnimation()
    {
        // Null until the bundle is loaded. The bundle's mainAsset is cast to AnimationClip.
        if (m_AssetBundle != null)
        {
            return (AnimationClip)m_AssetBundle.mainAsset;
        }
        return null;
    }
    // 动画加载器闲置
    protected override void OnLoaderUseless()
    {
        // Removes the entry under m_strAssetPath. That matches the cache key only because the
        // constructor passes the resolved path to the base.
        s_AllAnimation.Remove(m_strAssetPath);
    }

    /// <summary>
    /// Only looks up an existing loader and never adds a use. The clip must already have been
    /// requested through LoadAnimation.
    /// </summary>
    public static AnimationClip GetAnimation(string aniName)
    {
        string path = GlobalDefine.AppDir + GlobalDefine.s_AniMidDir + "/" + aniName.ToLower() + ".ani";

        if(!File.Exists(path))
        {
            path = GlobalDefine.BakDir + GlobalDefine.s_AniMidDir + "/" + aniName.ToLower() + ".ani";
        }

        if (s_AllAnimation.ContainsKey(path))
        {
            if (s_AllAnimation[path].m_AssetBundle != null)
            {
                return s_AllAnimation[path].GetAnimation();
            }
        }
        else
        {
            // Logs the resolved path when no loader exists for the name. A cached loader whose
            // bundle is still null returns null without logging.
            GlobalFunc.LogError(path);
        }
        return null;
    }

    public static IEnumerator LoadStandAni()
    {
        // These loaders sit only in this local list for the wait. No static list keeps them for a
        // later release.
        List<AnimationLoader> loaderList = new List<AnimationLoader>();
        loaderList.Add( LoadAnimation(GetStandAni(true)) );
        loaderList.Add( LoadAnimation(GetStandAni(false)) );

        bool bEnd = false;
        // Yields before checking, so the wait lasts at least one frame. Each ready entry sets bEnd
        // true, and the first entry that is not ready resets it and stops the scan. Null entries
        // count as ready.
        while (!bEnd)
        {
            yield return null;
            foreach (AnimationLoader aniLoader in loaderList)
            {
                if ( aniLoader != null && !aniLoader.AssetReady )
                {
                    bEnd = false;
                    break;
                }
                bEnd = true;
            }
        }
    }

    //玩家角色行走动画
    public static IEnumerator LoadPlayerMoveAni()
    {
        // Loads the walk clip for both sexes, whatever the local player's sex.
        s_MoveAnimationList.Add(LoadAnimation(GetWalkAni(true)));
        s_MoveAnimationList.Add(LoadAnimation(GetWalkAni(false)));

        bool bEnd = false;
        while (!bEnd)
        {
            yield return null;
            for (int i = 0; i < s_MoveAnimationList.Count; i++)
            {
                AnimationLoader aniLoader = s_MoveAnimationList[i];
                if (aniLoader != null && !aniLoader.AssetReady)
                {
                    bEnd = false;
                    break;
                }
                bEnd = true;
            }
        }
    }

    public static void ReleasePlayerMoveAni()
    {
        // Releases every loader added since the last clear, including duplicates from repeated
        // Load calls.
        for (int i = 0; i < s_MoveAnimationList.Count; i++)
        {
            if (s_MoveAnimationList[i] != null) s_MoveAnimationList[i].ReleaseAnimation();
        }
        s_MoveAnimationList.Clear();
    }

    // 求婚动作
    public static IEnumerator LoadWeddingOutAni(EMaskSex maskSex)
    {
        // None loads the bride and groom clips; any other mask value loads the girl_ variants,
        // matching the default branches of GetCoupeQiuHun.
        switch(maskSex)
        {
            case EMaskSex.None:
                s_WeddingOutAniList.Add(LoadAnimation("a_bride_qiuhun"));
                s_WeddingOutAniList.Add(LoadAnimation("a_bride_qiuhunwait"));
                s_WeddingOutAniList.Add(LoadAnimation("a_groom_qiuhun"));
                s_WeddingOutAniList.Add(LoadAnimation("a_groom_qiuhunwait"));
                break;
            default:
                s_WeddingOutAniList.Add(LoadAnimation("girl_a_bride_qiuhun"));
                s_WeddingOutAniList.Add(LoadAnimation("girl_a_bride_qiuhunwait"));
                s_WeddingOutAniList.Add(LoadAnimation("girl_a_groom_qiuhun"));
                s_WeddingOutAniList.Add(LoadAnimation("girl_a_groom_qiuhunwait"));
                break;
        }
        bool bEnd = false;
        while (!bEnd)
        {
            yield return null;
            for (int i = 0; i < s_WeddingOutAniList.Count; i++)
            {
                AnimationLoader aniLoader = s_WeddingOutAniList[i];
                if (aniLoader != null && !aniLoader.AssetReady)
                {
                    bEnd = false;
                    break;
                }
                bEnd = true;
            }
        }
    }

    public static void ReleaseWeddingOutAni()
    {
        for (int i = 0; i < s_WeddingOutAniList.Count; i++)
        {
            if (s_WeddingOutAniList[i] != null) s_WeddingOutAniList[i].ReleaseAnimation();
        }
        s_WeddingOutAniList.Clear();
    }


    /// <summary>
    /// Loads 34 clips: 10 shared ones, 16 chosen by maskSex, then 8 shared pose clips.
    /// </summary>
    public static IEnumerator LoadWeddingInAni(EMaskSex maskSex)
    {
        s_WeddingInAniList.Add(LoadAnimation("w_bride_jinmen")); 
        s_WeddingInAniList.Add(LoadAnimation("w_bride_walk_loop"));                      
        s_WeddingInAniList.Add(LoadAnimation("w_groom_wait"));                           
        s_WeddingInAniList.Add(LoadAnimation("w_guzhang"));                              
        s_WeddingInAniList.Add(LoadAnimation("w_huishou02"));                            
        s_WeddingInAniList.Add(LoadAnimation("w_lapao"));                                
        s_WeddingInAniList.Add(LoadAnimation("w_sahua"));                                
        s_WeddingInAniList.Add(LoadAnimation("w_wait01"));                               
        s_WeddingInAniList.Add(LoadAnimation("w_wait02"));                               
        s_WeddingInAniList.Add(LoadAnimation("w_groom"));

        // None takes the w_bride/w_groom set. Every other mask value takes the girl_ set, which is
        // the same default split as LoadWeddingOutAni.
        switch (maskSex)
        {
            case EMaskSex.None:
                s_WeddingInAniList.Add(LoadAnimation("w_bride_qianshou"));                   
                s_WeddingInAniList.Add(LoadAnimation("w_bride_duishi"));                     
                s_WeddingInAniList.Add(LoadAnimation("w_bride_jiewen_loop"));                
                s_WeddingInAniList.Add(LoadAnimation("w_bride_jiewenfenkai"));               
                s_WeddingInAniList.Add(LoadAnimation("w_bride_huishou"));                    
                s_WeddingInAniList.Add(LoadAnimation("w_groom_qianshou"));                   
                s_WeddingInAniList.Add(LoadAnimation("w_groom_duishi"));                     
                s_WeddingInAniList.Add(LoadAnimation("w_groom_jiewen_loop"));                
                s_WeddingInAniList.Add(LoadAnimation("w_groom_jiewenfenkai"));               
                s_WeddingInAniList.Add(LoadAnimation("w_groom_huishou"));                    
                s_WeddingInAniList.Add(LoadAnimation("w_bride_pose01"));                     
                s_WeddingInAniList.Add(LoadAnimation("w_bride_pose02"));                     
                s_WeddingInAniList.Add(LoadAnimation("w_bride_pose03"));                     
                s_WeddingInAniList.Add(LoadAnimation("w_groom_pose01"));                     
                s_WeddingInAniList.Add(LoadAnimation("w_groom_pose02"));                     
                s_WeddingInAniList.Add(LoadAnimation("w_groom_pose03"));     
                break;
            default:
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_qianshou_girl"));                   
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_duishi_girl"));                     
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_jiewenxunhuan_girl"));                
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_jiewenfenkai_girl"));               
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_huishou_girl"));                    
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_qianshou_boy"));                   
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_duishi_boy"));                     
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_jiewenxunhuan_boy"));                
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_jiewenfenkai_boy"));               
                s_WeddingInAniList.Add(LoadAnimation("girl_marry_huishou_boy"));                    
                s_WeddingInAniList.Add(LoadAnimation("girl_w_bride_pose01"));                     
                s_WeddingInAniList.Add(LoadAnimation("girl_w_bride_pose02"));                     
                s_WeddingInAniList.Add(LoadAnimation("girl_w_bride_pose03"));                     
                s_WeddingInAniList.Add(LoadAnimation("girl_w_groom_pose01"));                     
                s_WeddingInAniList.Add(LoadAnimation("girl_w_groom_pose02"));                     
                s_WeddingInAniList.Add(LoadAnimation("girl_w_groom_pose03"));     
                break;
        }

        s_WeddingInAniList.Add(LoadAnimation("w_boy_pose01"));                          
        s_WeddingInAniList.Add(LoadAnimation("w_boy_pose02"));                          
        s_WeddingInAniList.Add(LoadAnimation("w_boy_pose03"));                          
        s_WeddingInAniList.Add(LoadAnimation("w_boy_pose04"));                          
        s_WeddingInAniList.Add(LoadAnimation("w_girl_pose01"));                         
        s_WeddingInAniList.Add(LoadAnimation("w_girl_pose02"));                         
        s_WeddingInAniList.Add(LoadAnimation("w_girl_pose03"));                         
        s_WeddingInAniList.Add(LoadAnimation("w_girl_pose04"));

        bool bEnd = false;
        while (!bEnd)
        {
            yield return null;
            // Same readiness wait as the other batches, written with foreach.
            foreach (AnimationLoader aniLoader in s_WeddingInAniList)
            {
                if (aniLoader != null && !aniLoader.AssetReady)
                {
                    bEnd = false;
                    break;
                }
                bEnd = true;
            }
        }
    }

    public static void ReleaseWeddingInAni()
    {
        for (int i = 0; i < s_WeddingInAniList.Count; i++)
        {
            if (s_WeddingInAniList[i] != null) 
				s_WeddingInAniList[i].ReleaseAnimation();
        }
        s_WeddingInAniList.Clear();
    }
    
    // 等待室动作
    public static IEnumerator LoadWaitRoomAni()
    {
        // Sit-down, sit-wait and stand-up clips for both sexes, six loaders in all.
        s_WaitRoomAniList.Add(LoadAnimation(GetSitDownAni(false)));
        s_WaitRoomAniList.Add(LoadAnimation(GetSitDownAni(true)));
        s_WaitRoomAniList.Add(LoadAnimation(GetSitWaitAni(false)));
        s_WaitRoomAniList.Add(LoadAnimation(GetSitWaitAni(true)));
        s_WaitRoomAniList.Add(LoadAnimation(GetStandUpAni(false)));
        s_WaitRoomAniList.Add(LoadAnimation(GetStandUpAni(true)));

        bool bEnd = false;
        while (!bEnd)
        {
            yield return null;
            for (int i = 0; i < s_WaitRoomAniList.Count; i++)
            {
                AnimationLoader aniLoader = s_WaitRoomAniList[i];
                if (aniLoader != null && !aniLoader.AssetReady)
                {
                    bEnd = false;
                    break;
                }
                bEnd = true;
            }
        }
    }

    public static void ReleaseWaitRoomAni()
    {
        for (int i = 0; i < s_WaitRoomAniList.Count; i++)
        {
            if (s_WaitRoomAniList[i] != null) 
				s_WaitRoomAniList[i].ReleaseAnimation();
        }
        s_WaitRoomAniList.Clear();
    }
    
    // 新手引导动作
    public static IEnumerator LoadNoviceTeachAni(bool isMan)
    {
        // The list is emptied before the five clips are added. Only the two round clips depend on
        // isMan; the three guide clips are shared.
        s_NoviceTeachAniList.Clear();
        s_NoviceTeachAniList.Add(LoadAnimation(GetDanceWinAni_Round1(isMan)));
        s_NoviceTeachAniList.Add(LoadAnimation(GetDanceWinAni_Round2(isMan)));
        s_NoviceTeachAniList.Add(LoadAnimation(GetGuideGoodAni()));
        s_NoviceTeachAniList.Add(LoadAnimation(GetGuideSocialAni()));
        s_NoviceTeachAniList.Add(LoadAnimation(GetGuideWaitAni()));

        bool bEnd = false;
        while (!bEnd)
        {
            yield return null;
            for (int i = 0; i < s_NoviceTeachAniList.Count; i++)
            {
                AnimationLoader aniLoader = s_NoviceTeachAniList[i];
                if (aniLoader != null && !aniLoader.AssetReady)
                {
                    bEnd = false;
                    break;
                }
                bEnd = true;
            }
        }
    }

    public static IEnumerator LoadExhibitionAni(int aniId, bool isBoy)
    {
        // Returns null for an aniId outside 1 to 4, and that null then reaches LoadAnimation.
        string ani = GetExhibitionAnimation(aniId, isBoy);

        AnimationLoader loader = LoadAnimation(ani);
        // If the loader is already listed, the coroutine ends without adding it again or waiting.
        // The list therefore holds each loader once, and ReleaseExhibitionAni drops one use per
        // distinct clip.
        if (!s_ExhibitionAnilist.Contains(loader))
        {
            s_ExhibitionAnilist.Add(loader);

            // Checks before yielding, so a loader that is already ready lets the coroutine finish
            // in the same frame.
            while (loader != null && !loader.AssetReady)
            {
                yield return null;
            }
        }
    }

    // 丘比特动作
    public static IEnumerator LoadQiubiteAni()
    {
        // The list is emptied, then refilled with the three qiubite clips.
        s_QiubiteAniList.Clear();
        s_QiubiteAniList.Add(LoadAnimation(GetQiubiteWait1Ani()));
        s_QiubiteAniList.Add(LoadAnimation(GetQiubiteWait2Ani()));
        s_QiubiteAniList.Add(LoadAnimation(GetQiubiteWait3Ani()));

        bool bEnd = false;
        while (!bEnd)
        {
            yield return null;
            for (int i = 0; i < s_QiubiteAniList.Count; i++)
            {
                AnimationLoader aniLoader = s_QiubiteAniList[i];
                if (aniLoader != null && !aniLoader.AssetReady)
                {
                    bEnd = false;
                    break;
                }
                bEnd = true;
            }
        }
    }

    public static IEnumerator LoadTeamDanceExtraAni()
    {
        // Win, win02, loser and loser02 clips for both sexes: eight names.
        List<string> teamAnis = new List<string>();
        teamAnis.Add(GetWinAni(true));
        teamAnis.Add(GetWinAni(false));
        teamAnis.Add(GetWin2Ani(true));
        teamAnis.Add(GetWin2Ani(false));
        teamAnis.Add(GetLoserAni(true));
        teamAnis.Add(GetLoserAni(false));
        teamAnis.Add(GetLoser2Ani(true));
        teamAnis.Add(GetLoser2Ani(false));

        AnimationLoader aniLoader = null;
        // Loads run one after another, and the next clip is requested only once the current one is
        // ready. Each loader is queued before its wait, so a release during loading still reaches
        // it.
        for (int i = 0; i < teamAnis.Count; i++)
        {
            aniLoader = LoadAnimation(teamAnis[i]);

			s_DanceAniLoader.Enqueue(aniLoader);

            // No null check is needed because LoadAnimation either returns the cached loader or
            // constructs one.
            while (!aniLoader.AssetReady)
            {
                yield return null;
            }
        }
    }

    public static void ReleaseTeamDanceExtraAni()
    {
        // Drains the queue completely, dropping one use per enqueued loader.
        while (s_DanceAniLoader.Count > 0)
        {
            AnimationLoader loader = s_DanceAniLoader.Dequeue();
            loader.ReleaseAnimation();
        }
    }

    public static void ReleaseExhibitionAni()
    {
        for (int i = 0; i < s_ExhibitionAnilist.Count; i++)
        {
            if (s_ExhibitionAnilist[i] != null) 
                s_ExhibitionAnilist[i].ReleaseAnimation();
        }
        s_ExhibitionAnilist.Clear();
    }
   
    // 新手引导动作
    public static void ReleaseNoviceTeachAni()
    {
        for (int i = 0; i < s_NoviceTeachAniList.Count; i++)
        {
            if (s_NoviceTeachAniList[i] != null)
                s_NoviceTeachAniList[i].ReleaseAnimation();
        }
        s_NoviceTeachAniList.Clear();
    }

    // 丘比特动作
    public static void ReleaseQiubiteAni()
    {
        for (int i = 0; i < s_QiubiteAniList.Count; i++)
        {
            if (s_QiubiteAniList[i] != null)
                s_QiubiteAniList[i].ReleaseAnimation();
        }
        s_QiubiteAniList.Clear();
    }

    /// <summary>
    /// Resolves each name to a path the same way LoadAnimation does and drops one use from the
    /// cached loader. Names with no cached loader are skipped, and none of the static lists are
    /// touched.
    /// </summary>
    public static void ReleaseAniList(List<string> aniList)
    {
        for(int i = 0; i < aniList.Count; i++)
        {
            string path = GlobalDefine.AppDir + GlobalDefine.s_AniMidDir + "/" + aniList[i].ToLower() + ".ani";
            if(!File.Exists(path))
            {
                path = GlobalDefine.BakDir + GlobalDefine.s_AniMidDir + "/" + aniList[i].ToLower() + ".ani";
            }

            if(s_AllAnimation.ContainsKey(path))
            {
                s_AllAnimation[path].ReleaseAnimation();
            }
        }
    }

    /// <summary>
    /// True selects the _boy clip and false the _girl clip. The other single-flag helpers below
    /// follow the same pattern.
    /// </summary>
    public static string GetWalkAni(bool isMan)
    {
        return !isMan ? "t_walk_girl" : "t_walk_boy";
    }

    public static string GetStandAni(bool isMan)
    {
        return !isMan ? "t_waitstand_girl" : "t_waitstand_boy";
    }

    public static string GetSitDownAni(bool isMan)
    {
        return !isMan ? "t_sitdown_girl" : "t_sitdown_boy";
    }

    public static string GetSitWaitAni(bool isMan)
    {
        return !isMan ? "t_sitwait_girl" : "t_sitwait_boy";
    }

    public static string GetStandUpAni(bool isMan)
    {
        return !isMan ? "t_standup_girl" : "t_standup_boy";
    }

    /// <summary>
    /// Maps ids 1 to 4 to pose clips. For example, (3, false) gives "P_Pose03_girl", which
    /// LoadAnimation lowercases to p_pose03_girl.ani. Other ids log an error and return null.
    /// </summary>
    public static string GetExhibitionAnimation(int animtionId, bool isMan)
    {
        if (animtionId == 1)
        {
            return !isMan ? "P_Pose01_girl" : "P_Pose01_boy";
        }
        else if (animtionId == 2)
        {
            return !isMan ? "P_Pose02_girl" : "P_Pose02_boy";
        }
        else if (animtionId == 3)
        {
            return !isMan ? "P_Pose03_girl" : "P_Pose03_boy";
        }
        else if (animtionId == 4)
        {
            return !isMan ? "P_Pose04_girl" : "P_Pose04_boy";
        }
        else
        {
            GlobalFunc.LogError("exhibition animationId is not exist: " + animtionId);
        }

        return null;
    }

    /// <summary>
    /// isMan matters only for None; for masked players the clip depends on whether the mask is
    /// the player's own, and Female and the default case swap bride and groom.
    /// </summary>
    public static string GetCoupeQiuHun(bool isMan, EMaskSex maskSex, bool isSelfMask)
    {
        // Example: Female with isSelfMask true gives "girl_a_bride_qiuhun", while any other
        // non-None value with isSelfMask true gives "girl_a_groom_qiuhun".
        switch(maskSex)
        {
            case EMaskSex.None:
                return isMan ? "a_groom_qiuhun" : "a_bride_qiuhun";
            case EMaskSex.Female:
                return isSelfMask ? "girl_a_bride_qiuhun" : "girl_a_groom_qiuhun";
            default:
                return isSelfMask ? "girl_a_groom_qiuhun" : "girl_a_bride_qiuhun";
        }
    }

    /// <summary>
    /// Same selection as GetCoupeQiuHun but for the wait clips. The four possible names match those
    /// LoadWeddingOutAni preloads.
    /// </summary>
    public static string GetCoupeQiuHunWait(bool isMan, EMaskSex maskSex, bool isSelfMask)
    {
        switch (maskSex)
        {
            case EMaskSex.None:
                return isMan ? "a_groom_qiuhunwait" : "a_bride_qiuhunwait";
            case EMaskSex.Female:
                return isSelfMask ? "girl_a_bride_qiuhunwait" : "girl_a_groom_qiuhunwait";
            default:
                return isSelfMask ? "girl_a_groom_qiuhunwait" : "girl_a_bride_qiuhunwait";
        }
    }

    public static string GetDanceWinAni_Round1(bool isMan)
    {
        return !isMan ? "t_start01_girl" : "t_start01_boy";
    }

    public static string GetDanceWinAni_Round2(bool isMan)
    {
        return !isMan ? "t_start02_girl" : "t_start02_boy";
    }

    public static string GetGuideWaitAni()
    {
        return "t_wait_guide";
    }

    public static string GetGuideGoodAni()
    {
        return "t_good_guide";
    }

    public static string GetGuideSocialAni()
    {
        return "t_social01_guide";
    }

    public static string GetWinAni(bool isMan)
    {
        return !isMan ? "t_win_girl" : "t_win_boy";
    }

    public static string GetWin2Ani(bool isMan)
    {
        return !isMan ? "t_win02_girl" : "t_win02_boy";
    }

    public static string GetLoserAni(bool isMan)
    {
        return !isMan ? "t_loser_girl" : "t_loser_boy";
    }

    public static string GetLoser2Ani(bool isMan)
    {
        return !isMan ? "t_loser02_girl" : "t_loser02_boy";
    }

    public static string GetWinAniRandom(bool isMan)
    {
        string str = string.Empty;
        // The integer overload of Range excludes its upper bound, so random is 0 or 1 and each win
        // clip is picked about half the time.
        int random = UnityEngine.Random.Range(0, 2);
        if (random == 0) 
        {
            str = GetWinAni(isMan);
        }
        else 
        {
            str = GetWin2Ani(isMan);
        }
        return str;
    }

    public static string GetLoserAniRandom(bool isMan)
    {
        string str = string.Empty;
        int random = 0;
        if (random == 0)
        {
            str = GetLoserAni(isMan);
        }
        else
        {
            str = GetLoser2Ani(isMan);
        }
        return str;
    }

    public static string GetQiubiteWait1Ani() 
    {
        return "qiubite_wait";
    }

    public static string GetQiubiteWait2Ani() 
    {
        return "qiubite_spwait01";
    }

    public static string GetQiubiteWait3Ani()
    {
        return "qiubite_spwait02";
    }

}
