/*
 * Fills one row of the dance room list from a DanceSceneBriefInfoNtf: name, team type, four-digit
 * room number, mode icon, busy or waiting badge, lock, difficulty stars and seat sprites. The room
 * index is kept so that clicking the row asks SceneLogic to join that room.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

public class DanceRoomItem : MonoBehaviour
{
    [SerializeField] GameObject m_BusyImage;                // 繁忙
    [SerializeField] GameObject m_WaitImage;                // 等待中
    [SerializeField] GameObject m_IsLock;                   // 锁定

    [SerializeField] GameObject m_TopSign;                // 置顶的图案
    [SerializeField] GameObject[] m_YellowStars;          // 有黄色星星

    [SerializeField] Image[] m_PosImgState;               // The Image of pos now state
    [SerializeField] Sprite[] m_PosSprites;

    [SerializeField] Text m_RoomNameTxt;                   // 房间名字

    [SerializeField] Sprite[] m_ModeSprites;
    [SerializeField] Image m_ModeImage;

    [SerializeField] Sprite[] m_NumSprs;
    [SerializeField] Image[] m_NumImgs;                     //房间编号

    [SerializeField] Image m_TeamTypeImg;                   // 但人、双人、多人
    [SerializeField] Sprite[] m_TeamTypeSprites;

    int roomIndex;

    public void RefreshUI(DanceSceneBriefInfoNtf roomInfo)
    {
        m_RoomNameTxt.text = roomInfo.sceneName;

        // Clamping keeps any team_mode inside the sprite array; for example, 7 with three sprites
        // uses index 2.
        int teamTypeIndex = Mathf.Clamp((int)roomInfo.info.team_mode, 0, m_TeamTypeSprites.Length - 1);
        m_TeamTypeImg.sprite = m_TeamTypeSprites[teamTypeIndex];

        roomIndex = roomInfo.sceneIndex;
        SetRoomNum(roomInfo.sceneIndex);
        SetMode(roomInfo.info.mode);

        // Playing, payment, loading and MV states show the busy badge; prepared and waiting show
        // the wait badge; any other state shows neither.
        m_BusyImage.SetActive(roomInfo.state == (int)EDanceSceneState.DanceScene_Playing ||//舞曲中 
                             roomInfo.state == (int)EDanceSceneState.DanceScene_Payment ||//结算中
                             roomInfo.state == (int)EDanceSceneState.DanceScene_Loading || //Loading中
                             roomInfo.state == (int)EDanceSceneState.DanceScene_MVOpening); //MV播放中

        m_WaitImage.SetActive(roomInfo.state == (int)EDanceSceneState.DanceScene_Prepared||    //等待开始舞曲
                              roomInfo.state == (int)EDanceSceneState.DanceScene_Waiting);    //等待中

        m_IsLock.SetActive(roomInfo.hasPassword);
        m_TopSign.SetActive(false);
        
        SetHardLevel(roomInfo.info.difficulty);

        SetPosState(roomInfo.dictPositionState);

        gameObject.SetActive(true);
    }

    void SetPosState(Dictionary<int, EPositionState> dictPositionState)
    {
        // Maps Male to sprite 0, Female to 1, Closed to 2 and any other state to 3. Keys beyond
        // m_PosImgState are logged and skipped, and positions absent from the dictionary keep
        // their previous sprite.
        foreach (var posItem in dictPositionState)
        {
            if (m_PosImgState.Length > posItem.Key)
            {
                EPositionState posState = posItem.Value;
                Image posImg = m_PosImgState[posItem.Key];

                int stateIndex = 0;
                if (posState == EPositionState.Male)
                {
                    stateIndex = 0;
                }
                else if (posState == EPositionState.Female)
                {
                    stateIndex = 1;
                }
                else if (posState == EPositionState.Closed)
                {
                    stateIndex = 2;
                }
                else
                {
                    stateIndex = 3;
                }
                posImg.sprite = m_PosSprites[stateIndex];
            }
            else
            {                
                GlobalFunc.Log("the position index is too large:" + posItem.Key);
            }
        }
    }

    void SetHardLevel(EDifficulty diffLevel)
    {
        // The loop runs through i <= yellowsNum, so Normal lights 2 stars, Hard 3 and any other
        // difficulty 1. The rest of the first three stars are turned off, so m_YellowStars needs
        // at least three entries.
        int yellowsNum = 0;
        if (diffLevel == EDifficulty.Normal)
        {
            yellowsNum = 1;
        }
        else if (diffLevel == EDifficulty.Hard)
        {
            yellowsNum = 2;
        }

        int i = 0;
        for (i = 0; i <= yellowsNum; i++)
        {
            m_YellowStars[i].SetActive(true);
        }

        for (; i < 3; i++)
        {
            m_YellowStars[i].SetActive(false);
        }
    }

    void SetRoomNum(int roomIndex)
    {
        // Splits the index into four decimal digits, from m_NumImgs[3] for thousands down to
        // m_NumImgs[0] for units, so 1234 shows 1, 2, 3, 4. Above 9999 an error is logged and only
        // the last digit of the thousands part is kept, so 12345 shows 2, 3, 4, 5.
        int firstNum = roomIndex/1000;
        if(firstNum > 9)
        {
            GlobalFunc.LogError("roomindex is too large:" + roomIndex);        
            firstNum %= 10;
        }

        m_NumImgs[3].sprite = m_NumSprs[firstNum];

        int secNum = roomIndex / 100 % 10;
        m_NumImgs[2].sprite = m_NumSprs[secNum];

        int thirdNum = roomIndex / 10 %10;
        m_NumImgs[1].sprite = m_NumSprs[thirdNum];

        int lastNum = roomIndex % 10;
        m_NumImgs[0].sprite = m_NumSprs[lastNum];
    }

    void SetMode(EDanceMode mode)
    {
        int modeIndex = ConvertModeToIndex(mode);
        // The fallback index 5 uses a sixth sprite if there is one; otherwise the error is logged
        // and the image is cleared.
        if (modeIndex < m_ModeSprites.Length)
        {
            m_ModeImage.sprite = m_ModeSprites[modeIndex];
        }
        else
        {
            GlobalFunc.LogError("the mode image is not enough");
            m_ModeImage.sprite = null;
        }
    }

    int ConvertModeToIndex(EDanceMode mode)
    {
        int modeIndex = 0;

        // Karaoke, Audition, Bubble, Beatup and AuditionReverse map to 0 through 4; any other mode
        // logs an error and maps to 5.
        switch (mode)
        {
            case Protocols.EDanceMode.Karaoke:
                {
                    modeIndex = 0;
                }
                break;
            case Protocols.EDanceMode.Audition:
                {
                    modeIndex = 1;
                }
                break;
            case Protocols.EDanceMode.Bubble:
                {
                    modeIndex = 2;
                }
                break;
            case Protocols.EDanceMode.Beatup:
                {
                    modeIndex = 3;
                }
                break;
            case Protocols.EDanceMode.AuditionReverse:
                {
                    modeIndex = 4;
                }
                break;
            default:
                {
                    modeIndex = 5;
                    GlobalFunc.LogError("this mode is not exist:"+mode);
                }
                break;
        }
        return modeIndex;
    }

    public void OnClickTheRoom()
    {
        // Uses the index saved by the last RefreshUI, with 0 as the second argument.
        SceneLogic.Instance.PlayerTryJoinSceneReq(roomIndex, 0);
    }
}
