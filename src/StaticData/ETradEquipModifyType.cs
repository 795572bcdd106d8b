namespace StaticData
{
    /// <summary>
    /// What a style of a multi-style cloth changes; the names are also the tips keys shown for them.
    /// The cloth manager's tabs take contiguous ranges: actions, effects, mode icons, the dance scene.
    /// </summary>
    public enum ETradEquipModifyType
    {
        None = 0,
        Single_Display_Action = 1,
        Couple_Display_Action = 2,
        Single_Showtime_Action = 3,
        Couple_Showtime_Action = 4,
        Start_Action = 5,
        Scene_Effect = 6,
        Body_Effect = 7,
        Showtime_Effect = 8,
        Hands_Tailing_Effect = 9,
        Audition_Dance_Mode_Icon = 10,
        Karaoke_Dance_Mode_Icon = 11,
        Bubble_Dance_Mode_Icon = 12,
        Beatup_Dance_Mode_Icon = 13,
        Audition_Reverse_Dance_Mode_Icon = 14,
        Dance_Scene = 15,
        End = 16,
    }
}
