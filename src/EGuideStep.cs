/// <summary>
/// None is 0 and Max is last as a count. The steps are ordered within each guide, so inserting a
/// member shifts every value after it.
/// </summary>
public enum EGuideStep
{
    None,
    NoviceTeach_ClickLeft,
    NoviceTeach_ClickUp,
    NoviceTeach_ClickSpace,
    NTOsu_ClickOneClick,
    NTOsu_ClickMultiClickFirst,
    NTOsu_ClickMultiClickSecond,
    NTOsu_SlideOneSlide,
    NTOsu_PointerDownLongPress,
    NTLyric_OneClickFirst,
    NTLyric_OneClickSecond,
    NTLyric_MixClick,
    NTLyric_OnePressFirst,
    NTLyric_OnePressSecond,
    NTLyric_MixPress,
    NTBeatup_OneClickFirst,
    NTBeatup_OneClickSecond,
    NTBeatup_MixClickFirst,
    NTBeatup_MixClickSecond,
    NTBeatup_Press,
    /// <summary>
    /// Guide steps for the quest and feature tutorials start here and follow the novice teach
    /// steps.
    /// </summary>
    Quest_ClickTaskMenu,
    Quest_TaskTitle,
    Quest_TaskDesc,
    Quest_TaskClose,
    Quest_CompleteTaskMenu,
    Quest_CompleteTask,
    DanceLobby_ClickLobby,
    CreateWaitRoom_ClickCreate,
    SetWaitRoom_ClickSelect,
    SetWaitRoom_SelectDesc,
    SetWaitRoom_ConfirmSelect,
    SetWaitRoom_ClickStart,
    SignIn_ClickSignInIcon,
    SignIn_ClickSignInBtn,
    SignIn_ShowMoodPanel,
    SignIn_ConfirmSignIn,
    SignIn_ConfirmBuff,
    SignIn_SignInClose,
    SevenDayTarget_ClickAC,
    SevenDayTarget_TitleDesc,
    SevenDayTarget_ClickRewardBtn,
    SevenDayTarget_ACClose,
    ChangeCloth_ClickBagMenu,
    ChangeCloth_SelectClothType,
    ChangeCloth_ClickItemElem,
    ChangeCloth_SaveCloth,
    HornChat_ClickMiniChat,
    HornChat_ClickCurChannelText,
    HornChat_ClickChannelBtn,
    HornChat_InputText,
    HornChat_ClickSendBtn,
    Mall_ClickMall,
    Mall_ShowMoney,
    Mall_ClickClothToggle,
    Mall_ClickHairToggle,
    Mall_ClickGoodItem,
    Mall_ClickBuyBtn,
    Mall_ClickShoppingCartBtn,
    ShoppingCart_ShowDuration,
    ShoppingCart_ShowVipDiscount,
    ShoppingCart_ClickPayBtn,
    MatchTeach_ClickSetIcon,
    MatchTeach_SelectTeachTab,
    MatchTeach_ClickTeachBtn,
    /// <summary>
    /// Max is a sentinel for sizing or bounds, not a step.
    /// </summary>
    Max
}
