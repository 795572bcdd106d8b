/*
 * Fills one row of the wait-room music list from a RoomMusicInfo and relays the row's clicks.
 * MusicListWnd calls InitUI with the row's data, which sets the labels, the name ticker, the icon
 * and the collect buttons. RefreshMusicItem or ChangeCheckState later show the check mark against
 * the current song id. A selection is passed back to the same MusicListWnd, while collect and
 * uncollect clicks go straight to the server as requests.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class WaitRoomMusicItem : MonoBehaviour
{
    //曲目名称txt
    [SerializeField]
    private Text m_MusicNameText;
    //歌手名称
    [SerializeField]
    private Text m_MusicSingerText;
    //曲子时长txt
    [SerializeField]
    private Text m_MusicTimeText;
    //曲子bpmtxt
    [SerializeField]
    private Text m_MusicBpmText;
    //曲子标签(new/hot)
    [SerializeField]
    private Image m_MusicLable;
    //标签图标
    [SerializeField]
    private Sprite m_NewSprite;
    [SerializeField]
    private Sprite m_HotSprite;
    //曲子图标Image
    [SerializeField]
    private Image m_MusicIcon;
    //下架歌曲图标
    [SerializeField]
    private Sprite m_OffShelfSprite;
    //收藏按钮
    [SerializeField]
    private GameObject m_CollectButton;
    //取消收藏按钮
    [SerializeField]
    private GameObject m_UnCollectButton;
    //选中状态标记
    [SerializeField]
    private Image m_CheckImg;
    //book of first of double
    [SerializeField]
    private GameObject m_PasDeDeuxTag;
    /// <summary>
    /// Owner window, set by InitUI; OnClickSelect reports the selection to it, so InitUI must run
    /// before the row is clicked.
    /// </summary>
    public MusicListWnd m_MusicListWnd;

    public RoomMusicInfo MusicInfo { get; set; }
    public void InitUI(MusicListWnd musicListWnd, RoomMusicInfo data)
    {
        // Each InitUI call adds another MoveText to the same object, so every MoveText already
        // there is deactivated first.
        MoveText[] moveTextArray = m_MusicNameText.transform.parent.gameObject.GetComponents<MoveText>();
        for (int i = 0; i < moveTextArray.Length; i++)
        {
            if (moveTextArray[i] != null)
            {
                moveTextArray[i].Deactive();
            }
        }
        m_PasDeDeuxTag.SetActive(data.IsPasDeDeux);
        m_MusicListWnd = musicListWnd;
        MusicInfo = data;
        if (data.MusicLable == EMusicLable.Hot)
        {
            m_MusicLable.enabled = true;
            m_MusicLable.sprite = m_HotSprite;
        }
        else if (data.MusicLable == EMusicLable.New)
        {
            m_MusicLable.enabled = true;
            m_MusicLable.sprite = m_NewSprite;
        }
        else
        {
            m_MusicLable.enabled = false;
        }
        //BPM
        m_MusicBpmText.text = SystemTips.GetTipsContent("All_BPM") + ((int)data.MusicBpm).ToString();
        //歌曲名称
        m_MusicNameText.transform.parent.gameObject.AddComponent<MoveText>().InitRollInfo(data.MusicName, m_MusicNameText, false);
        //歌曲时间
        m_MusicTimeText.text = SystemTips.GetTipsContent("Music_Time") + (data.MusicTime - (data.MusicTime % (60))) / 60 + ":" + (data.MusicTime % 60);
        //歌手名称
        m_MusicSingerText.text = data.SongerName;

        // Sold-out songs show the off-shelf sprite instead of their own icon; when the loader is
        // null or lacks the sprite, the icon keeps whatever sprite it had.
        if (MusicInfo.m_MusicFlag == EMusicFlag.SoldOut)
        {
            m_MusicIcon.sprite = m_OffShelfSprite;
        }
        else
        {
            // music icon    
            AtlasLoader atlasLoader = MusicData.GetMusicIconLoader(MusicInfo.MusicID);
            if (atlasLoader != null)
            {
                Sprite sprite = atlasLoader.GetSprite(MusicInfo.MusicIcon);
                if(sprite != null)
                {
                    m_MusicIcon.sprite = sprite;
                }
                else
                {
                    GlobalFunc.LogError("do not have the icon :" + MusicInfo.MusicIcon);
                }
            }
        }

        //收藏按钮状态
        if (MusicData.GetIsCollectById(data.MusicID) == true)
        {
            m_CollectButton.SetActive(false);
            m_UnCollectButton.SetActive(true);
        }
        else
        {
            m_CollectButton.SetActive(true);
            m_UnCollectButton.SetActive(false);
        }
    }

    public void RefreshMusicItem(int curMusicId)
    {
        m_CheckImg.gameObject.SetActive(MusicInfo.MusicID == curMusicId);

    }

    /// <summary>
    /// Sold-out songs ignore clicks, so they can never become the selected song.
    /// </summary>
    public void OnClickSelect()
    {
        if (MusicInfo.m_MusicFlag != EMusicFlag.SoldOut)
        {
            m_MusicListWnd.OnSelectMusic(this);
        }
    }

    /// <summary>
    /// Only sends the request; the collect and uncollect buttons are not swapped here, and they
    /// change only when InitUI runs again.
    /// </summary>
    public void OnClickCollectButton()
    {
        Protocols.CollectSongReq req = new Protocols.CollectSongReq();
        req.songId = MusicInfo.MusicID;
        ClientNet.SendMessage(req);
    }
    public void OnClickUnCollectButton()
    {
        Protocols.UnCollectSongReq req = new Protocols.UnCollectSongReq();
        req.songId = MusicInfo.MusicID;
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// Same check-mark toggle as RefreshMusicItem, but skipped while MusicInfo is still null, that
    /// is, before InitUI has run.
    /// </summary>
    public void ChangeCheckState(int curMusicId)
    {
        if (MusicInfo != null)
        {
            m_CheckImg.gameObject.SetActive(MusicInfo.MusicID == curMusicId);
        }
    }
}
