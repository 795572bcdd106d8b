/*
 * Drives the role-creation window, from filling in defaults to sending the create request and then
 * entering the game with the new role. When it is shown, ReadyToShow starts LoadData on another
 * object's coroutine runner. LoadData fills in the name, birthday, area, constellation and head
 * image, and builds a male and a female preview model through CreateRole. The sex toggles then
 * call OnSelectBoy, which moves the UI camera and render layer between the two models. The
 * birthday is kept as Year/Month/Day strings on LoginLogic, which OnCreateRole and
 * OnHandleBirthdayChange both parse back. The create-role response destroys the previews, may save
 * the platform photo, and sends the role-select request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class CreateRoleControl : UIWindow
{
    #region Field

    [SerializeField]
    private InputField m_InputName;

    [SerializeField]
    private Text m_BirthdayText;

    [SerializeField]
    public Sprite[] m_ConstellationSprites;

    [SerializeField]
    private Text m_AreaText;

    [SerializeField]
    private Image m_ConstellationImg;

    [SerializeField]
    private Toggle[] m_SexToggle;

    [SerializeField]
    private Button m_MMButton;

    [SerializeField]
    private Image m_HeadImg;

    [SerializeField]
    private RawImage m_HeadRawImg;

    private OSSPhotoLoader m_BigPhotoLoader;
    
    [SerializeField]
    private LocationView m_PreLocationView;

    [SerializeField]
    private Transform m_TopLeft;

    [SerializeField]
    private Transform m_BottomRight;
    
    [SerializeField]
    private FittingZoom m_FittingZoom;

    [SerializeField]
    private RawImage m_ModelView;

    private RenderTexture m_RenderTexture;

    private GamePlayer m_BoyPlayer;

    private GamePlayer m_GirlPlayer;

    private bool m_isSelectedBoy;

    private LocationView m_LocationView;

    /// <summary>
    /// Location id currently chosen; it is set only through the Area property so the label stays in
    /// step.
    /// </summary>
    private int m_Area;
    /// <summary>
    /// Character limit passed to the random-name generator.
    /// </summary>
    private int m_MaxCharCount = 16;

    /// <summary>
    /// Candidate location ids for the random starting area; LoadData picks one with equal chance.
    /// </summary>
    private List<int> m_RandomLocation = new List<int>() { 1,2,3,4,6,7,9,12 };

    public int Area
    {
        get { return m_Area; }
        set
        {
            // Updates the visible location name before the id is stored.
            m_AreaText.text = LoginLogic.loginLogic.GetLocationNameById(value);
            m_Area = value;
           
        }
    }

    #endregion // Field
    
    #region Method

    private void Update()
    {
        // Any focus on the name field counts as the player editing the name.
        if (m_InputName.isFocused)
        {
            LoginLogic.loginLogic.m_ChangeName = true;
        }
    }
    protected override void ReadyToShow(object uiData)
    {
        ChangeUIState(EUIState.Loading);
       
        // Runs on GameMain rather than on this window, so the coroutine keeps going if the window
        // is deactivated; LoadData checks activeInHierarchy after each wait for that reason.
        GameMain.maingame.StartCoroutine(LoadData());
        
    }

    protected override void AlreadyHide()
    {
        // Releases what LoadData created, so a later LoadData can build them again.
        if (m_LocationView != null)
        {
            m_LocationView.DestroySelf();
            m_LocationView = null;
        }

        if (m_BigPhotoLoader != null)
        {
            m_BigPhotoLoader.RelaseLoader();
            m_BigPhotoLoader = null;
        }
    }

    #region Action
    
    //加载初始数据
    IEnumerator LoadData()
    {
        // LoadingControl counts its show calls, so every exit path below makes exactly one
        // matching ShowLoading(false).
        CommonUI.Instance.LoadingControl.ShowLoading(true);

        //初始化默认头像
        m_HeadImg.gameObject.SetActive(true);
        // Shows the sprite for ESex.Max until LoadHeadImage chooses the real head image.
        m_HeadImg.sprite = CommonUI.Instance.GetHeadSprite(ESex.Max);
        m_HeadRawImg.gameObject.SetActive(false);

        //默认设置momo数据
        DateTime birthday = DateTime.MinValue;
        IEnumerator itor = null;
        if (PCommonLogic.PlatformID == EPID.MOMO)
        {
            MMSelfInfo mmData = LoginLogic.loginLogic.MMUseData;
            // Polls once per frame until the platform profile data has arrived.
            while (!mmData.HasLoaded)
            {
                yield return null;
            }
            if (!gameObject.activeInHierarchy)
            {
                CommonUI.Instance.LoadingControl.ShowLoading(false);
                yield break;
            }
            m_MMButton.gameObject.SetActive(true);
            m_InputName.text = mmData.MMName;
            // Cuts a platform name that is too long down to the role-name limit.
            if (mmData.MMName.Length > GlobalDefine.s_RoleNameMaxLength)
            {
                m_InputName.text = mmData.MMName.Substring(0, GlobalDefine.s_RoleNameMaxLength);
            }

            birthday = mmData.Birthday;
            m_BirthdayText.text = ConvertDateTimeToString(birthday);

            // Downloads the first large photo only for a normal user whose photo URL ends in
            // "_L.jpg"; otherwise no loader exists and the default head is used.
            if (mmData.MMLargePhotos.Count > 0 && mmData.UserType == EMMUserType.NormalUser &&
                mmData.MMLargePhotos[0].EndsWith("_L.jpg"))
            {
                m_BigPhotoLoader = OSSPhotoLoader.DownLoadPhoto(mmData.MMLargePhotos[0]);
                itor = m_BigPhotoLoader.DownloadPhoto();
                // Steps the download enumerator by hand, one step per frame.
                while (itor.MoveNext())
                {
                    yield return null;
                }
                if (!gameObject.activeInHierarchy)
                {
                    CommonUI.Instance.LoadingControl.ShowLoading(false);
                    yield break;
                }
            }
        }
        else
        {
            m_MMButton.gameObject.SetActive(false);
            m_InputName.text = string.Empty;
            m_BirthdayText.text = "1990-01-01";
            // Off the platform, the birthday defaults to 1990-01-01, matching the label text set
            // above.
            birthday = DateTime.Parse("1990-01-01");
        }
        // Stores the birthday as plain strings, e.g. "1990", "1", "1"; OnCreateRole rebuilds
        // "1990-1-1" from them and parses it.
        LoginLogic.loginLogic.Year = birthday.Year.ToString();
        LoginLogic.loginLogic.Month = birthday.Month.ToString();
        LoginLogic.loginLogic.Day = birthday.Day.ToString();

        // Random.Range with int arguments leaves out the upper bound, so index is 0..7 for the
        // eight candidates.
        int index = UnityEngine.Random.Range(0, m_RandomLocation.Count);                                                                                                                                                                                                               
        try
        {
            Area = m_RandomLocation[index];
        }
        catch (Exception ex)
        {
            GlobalFunc.LogError(ex.Message);
        }

        index = GlobalFunc.GetConstellationIndex(birthday);
        m_ConstellationImg.sprite = m_ConstellationSprites[index];
        //实例化地点选择
        m_LocationView = Instantiate(m_PreLocationView);
        m_LocationView.gameObject.SetActive(false);
        m_LocationView.transform.SetParent(transform);
        RectTransform rect = m_LocationView.GetComponent<RectTransform>();
        rect.anchoredPosition3D = Vector3.zero;
        rect.sizeDelta = Vector2.zero;
        rect.localScale = Vector3.one;
        rect.localRotation = Quaternion.identity;

        LoadHeadImage();

        //创建人物模型
        m_ModelView.gameObject.SetActive(false);
        itor = CreateRole();
        while (itor.MoveNext())
        {
            yield return null;
        }
        // If the window was closed while the models loaded, both preview players are destroyed and
        // loading stops.
        if (!gameObject.activeInHierarchy)
        {
            GamePlayer.DestoryPlayer(m_GirlPlayer);
            GamePlayer.DestoryPlayer(m_BoyPlayer);
            CommonUI.Instance.LoadingControl.ShowLoading(false);
            yield break;
        }
        // Index 0 is the male toggle and 1 the female one; only a normal platform user gets their
        // own sex, everyone else gets a random one.
        int sexIndex = 0;
        if (PCommonLogic.PlatformID == EPID.MOMO && LoginLogic.loginLogic.MMUseData.UserType == EMMUserType.NormalUser)
        {
            sexIndex = LoginLogic.loginLogic.MMUseData.MMSex == ESex.Male ? 0 : 1;
        }
        else
        {
            sexIndex = UnityEngine.Random.Range(0, 2);
        }
        // Setting isOn to the value it already has raises no change event, so in that case
        // OnSelectBoy is called here directly.
        if (m_SexToggle[sexIndex].isOn)
        {
            OnSelectBoy(sexIndex == 0);
        }
        else
        {
            m_SexToggle[sexIndex].isOn = true;
        }

        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.BeforeNoviceTeach, 0);
        CommonUI.Instance.LoadingControl.ShowLoading(false);
        ChangeUIState(EUIState.Ready);
    }

    #endregion // Action

    #region Event

    private void OnEnable()
    {
        EventManager.AddL2UEventListener<UInt64>("L2U_PlayerAttr_CreateRoleRsp", OnHandleCreatedRoleRSP);
        EventManager.AddU2UEventListener("U2U_Third_BirthdayChange", OnHandleBirthdayChange);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<UInt64>("L2U_PlayerAttr_CreateRoleRsp", OnHandleCreatedRoleRSP);
        EventManager.RemoveU2UEventListener("U2U_Third_BirthdayChange", OnHandleBirthdayChange);
        GamePlayer.DestoryPlayer(m_GirlPlayer);
        GamePlayer.DestoryPlayer(m_BoyPlayer);
    }

    /// <summary>
    /// Handles the new role id sent back after creation: frees the previews, keeps the platform
    /// photo as the role's face image when it was used, then logs in with the role.
    /// </summary>
    private void OnHandleCreatedRoleRSP(UInt64 roleId)
    {
        GamePlayer.DestoryPlayer(m_GirlPlayer);
        GamePlayer.DestoryPlayer(m_BoyPlayer);
        if (!LoginLogic.loginLogic.IsUseDefaultHeadImg && LoginLogic.loginLogic.MMUseData.UserType == EMMUserType.NormalUser
            && m_BigPhotoLoader != null)
        {
            // The file name is the enum name, the role id and 0, e.g. "Face_1001_0" for role 1001.
            LoginLogic.loginLogic.m_HeadPicName = EPhotoType.Face + "_" + roleId + "_" + 0;
            string photoPath = GlobalDefine.AppDir + GlobalDefine.s_PhotoFaceMidDir;
            PhotoFtpLoader.SaveAsLocalTexture(m_BigPhotoLoader.m_Bytes, LoginLogic.loginLogic.m_HeadPicName,
                photoPath, EPhotoSize.Big);
        }
        UIManager.HideUI(WndID);
        
        SelectRoleReq msg = new SelectRoleReq();
        msg.roleID = roleId;
        msg.os = PCommonLogic.CurDeviceOS;
        ClientNet.SendMessage(msg);
        // Blocks further input until the role-login notice arrives.
        CommonUI.Instance.NetWaitControl.StartWaiting(new[] { ProtoID.CMD_LOGIN_ROLE_LOGIN_NTF }, false);
    }

    /// <summary>
    /// Re-reads the Y-M-D strings on LoginLogic after another screen changes them, then updates the
    /// constellation and the label.
    /// </summary>
    private void OnHandleBirthdayChange()
    {
        string birthday = LoginLogic.loginLogic.Year + "-" + LoginLogic.loginLogic.Month + "-" +
                          LoginLogic.loginLogic.Day;
        DateTime dt;
        if (DateTime.TryParse(birthday, out dt))
        {
            // Stores the constellation that matches the new date on the platform profile data.
            LoginLogic.loginLogic.MMUseData.Constellation = (EConstellation)GlobalFunc.CalcConstellation(dt);
            m_BirthdayText.text = ConvertDateTimeToString(dt);

            var index = GlobalFunc.GetConstellationIndex(dt);
            m_ConstellationImg.sprite = m_ConstellationSprites[index];
        }
        else
        {
            GlobalFunc.LogError("parse datetime error:" + birthday);
        }
    }

    #endregion // Event

    #region UI

    //性别切换
    public void OnSelectBoy(bool isSelect)
    {
        LoginLogic.loginLogic.m_ChangeSex = true;
        // Set first, because LoadHeadImage reads it to choose the default head sprite.
        m_isSelectedBoy = isSelect;
        // Hidden while the camera is switched; CreateUICamera shows it again.
        m_ModelView.gameObject.SetActive(false);
        if (isSelect)
        {
            m_GirlPlayer.DestroyUICamera();
            //改到底层
            m_GirlPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
            m_BoyPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
            CreateUICamera(m_BoyPlayer);
            m_FittingZoom.TargetPlayer = m_BoyPlayer;
            LoadHeadImage();
        }
        else
        {
            m_BoyPlayer.DestroyUICamera();
            //改到底层
            m_BoyPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
            m_GirlPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
            CreateUICamera(m_GirlPlayer);
            m_FittingZoom.TargetPlayer = m_GirlPlayer;
            LoadHeadImage();
        }
    }

    /// <summary>
    /// Formats with zero padding, e.g. 1990-1-5 becomes "1990-01-05", whatever the culture.
    /// </summary>
    public string ConvertDateTimeToString(DateTime dateTime)
    {
        string res = dateTime.Year.ToString("D4") + "-" + dateTime.Month.ToString("D2") + "-" +
                     dateTime.Day.ToString("D2");
        return res;
    }

    //点击生成角色
    public void OnCreateRole()
    {
        // The name must be 1 to 16 UTF-16 characters; otherwise a tip box is shown and nothing is
        // sent.
        if (m_InputName.text.Length > 0)
        {
            if (m_InputName.text.Length <= 16)
            {
                CreateRoleReq sendObj = new CreateRoleReq();
                sendObj.roleName = m_InputName.text;
                // Rebuilds the date from the stored strings and sends it in the current culture's
                // short date pattern.
                sendObj.birthday = DateTime.Parse(LoginLogic.loginLogic.Year + "-" +
                                                  LoginLogic.loginLogic.Month + "-" +
                                                  LoginLogic.loginLogic.Day).ToShortDateString();

                sendObj.location = Area;
                // Sex is sent as 1 for male and 2 for female.
                sendObj.sex = (ESex)(m_isSelectedBoy ? 1 : 2);
                sendObj.headIcon = string.Empty;
                sendObj.puName = string.Empty;
                ClientNet.SendMessage(sendObj);
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_LOGIN_CREATE_ROLE_RSP);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Greate_RoleNameTooLong"), 
                    string.Empty, null, false), null);
            }
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Greate_RoleNameCantNull"),
                    string.Empty, null, false), null);
        }
    }

    //产生随机名字
    public void OnCreateRandomName()
    {
        LoginLogic.loginLogic.m_ChangeName = true;
        m_InputName.text = string.Empty;
        // Passes the field's text, which was just cleared, together with the selected sex and the
        // character limit to the name generator.
        ESex sex = (ESex)(m_isSelectedBoy ? 1 : 2);
        string name = CRoleNameData.Instance.GetRandomName(sex, m_InputName.text, m_MaxCharCount);
        // Cuts the generated name to the role-name limit.
        if (name.Length > GlobalDefine.s_RoleNameMaxLength)
        {
            name = name.Substring(0, GlobalDefine.s_RoleNameMaxLength);
        }
        m_InputName.text = name;
    }

    public void OnUserMMName()
    {
        LoginLogic.loginLogic.m_ChangeName = true;
    }

    /// <summary>
    /// Sends the current label date to the platform birthday picker, formatted as yyyy-MM-dd, and
    /// refreshes the constellation image from it.
    /// </summary>
    public void OnChangeBirthday()
    {
        LoginLogic.loginLogic.m_ChangeBirthday = true;
        string dateStr = string.Empty;
        DateTime dt;
        if (DateTime.TryParse(m_BirthdayText.text, out dt))
        {
            dateStr = ConvertDateTimeToString(dt);
            var index = GlobalFunc.GetConstellationIndex(dt);
            m_ConstellationImg.sprite = m_ConstellationSprites[index];
            PCommonLogic.CallPlatformMethod("changeBirthdaySet", new[] { dateStr });
        }
        else
        {
            GlobalFunc.LogError("can not convert date to datetime:" + m_BirthdayText.text);
        }
    }

    public void OnAreaBtnClick()
    {
        LoginLogic.loginLogic.m_ChangeArea = true;
        // Opens the picker at the current area; picking a location sets Area, which also updates
        // the label.
        m_LocationView.InitView((locationId, locationName) =>
        {
            Area = locationId;
        }, Area);
    }

    /// <summary>
    /// Counts width after trimming spaces: a character the check marks as Chinese counts 2, any
    /// other counts 1, so "ab中" gives 4.
    /// </summary>
    private int CalStrLength(string str)
    {
        int len = 0;
        foreach (char c in str.Trim(new[] { ' ' }).ToCharArray())
        {
            if (GlobalFunc.IsChineseStr(c.ToString()))
            {
                len = len + 2;
            }
            else
                len++;
        }

        return len;
    }

    #endregion // UI

    #region Create Role

    /// <summary>
    /// Builds both preview models in turn, yielding one frame per loading step. The female model
    /// gets the UI layer and a UI camera. The male model is placed on the scene layer without a
    /// camera.
    /// </summary>
    IEnumerator CreateRole()
    {
        IEnumerator itor = null;
        //资源加载
        if (!LoginLogic.loginLogic.IsResPrepared)
        {
            itor = LoginLogic.loginLogic.PrepareModelResource();
            while (itor.MoveNext()) { yield return null; }
            LoginLogic.loginLogic.IsResPrepared = true;
        }

        PlayerAttrData m_GirlAttrData = new PlayerAttrData();
        m_GirlAttrData.Sex = ESex.Female;
        //角色创建
        m_GirlPlayer = GamePlayer.CreatePlayer(m_GirlAttrData, false);

        Dictionary<EItemType, int> femaleEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(ESex.Female);
        //试穿
        foreach (var item in femaleEquips)
        {
            m_GirlPlayer.RoleFitting.TryOnClothLogic(GlobalFunc.GetStaticDataById<ItemStaticData>(item.Value));
        }
        
        // 创建身体
        itor = m_GirlPlayer.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }
        CreateUICamera(m_GirlPlayer);

        PlayerAttrData m_BoyAttrData = new PlayerAttrData();
        m_BoyAttrData.Sex = ESex.Male;
        m_BoyPlayer = GamePlayer.CreatePlayer(m_BoyAttrData, false);
        m_BoyPlayer.PlayerAttr.AttrData.Sex = ESex.Male;

        Dictionary<EItemType, int> maleEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(ESex.Male);

        //试穿
        foreach (var item in maleEquips)
        {
            m_BoyPlayer.RoleFitting.TryOnClothLogic(GlobalFunc.GetStaticDataById<ItemStaticData>(item.Value));
        }

        itor = m_BoyPlayer.CreateBody(EGameLayer.Player_SceneBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Creates a camera for the player that covers the area between m_TopLeft and m_BottomRight and
    /// renders at the model view's size, then shows its target texture in the model view.
    /// </summary>
    private void CreateUICamera(GamePlayer player)
    {
        Vector2 modelViewSize = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        Camera uiCamera = player.CreateUICamera(m_TopLeft.position, m_BottomRight.position, modelViewSize);

        m_FittingZoom.TargetPlayer = player;
        m_ModelView.texture = uiCamera.targetTexture;
        m_ModelView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Uses the downloaded platform photo when it has a texture; otherwise uses the default head
    /// for the selected sex. It records the choice in IsUseDefaultHeadImg, which the create-role
    /// response reads.
    /// </summary>
    private void LoadHeadImage()
    {
        if (PCommonLogic.PlatformID == EPID.MOMO)
        {
            if (m_BigPhotoLoader != null && m_BigPhotoLoader.GetTexture != null)
            {
                LoginLogic.loginLogic.IsUseDefaultHeadImg = false;
                //使用momo头像
                m_HeadImg.gameObject.SetActive(false);
                m_HeadRawImg.texture = m_BigPhotoLoader.GetTexture;
                m_HeadRawImg.gameObject.SetActive(true);
            }
            else
            {
                LoginLogic.loginLogic.IsUseDefaultHeadImg = true;
            }
        }
        else
        {
            LoginLogic.loginLogic.IsUseDefaultHeadImg = true;
        }
        
        if (LoginLogic.loginLogic.IsUseDefaultHeadImg)
        {
            //使用默认头像
            m_HeadRawImg.gameObject.SetActive(false);
            m_HeadImg.sprite = CommonUI.Instance.GetHeadSprite(m_isSelectedBoy ? ESex.Male : ESex.Female);
            m_HeadImg.gameObject.SetActive(true);
        }
    }
    #endregion // Create Role

    #endregion // Method
}
