namespace StaticData
{
    /// <summary>
    /// What a style of a multi-style cloth changes; the names are also the tips keys shown for them.
    /// </summary>
    public enum ETradEquipModifyType
    {
        None = 0,
        Start_Action = 1,
        Single_Display_Action = 2,
        Couple_Display_Action = 3,
        Single_Showtime_Action = 4,
        Couple_Showtime_Action = 5,
        Dance_Scene = 6,
        Hands_Tailing_Effect = 7,
        Scene_Effect = 8,
        Body_Effect = 9,
        Showtime_Effect = 10,
        Audition_Dance_Mode_Icon = 11,
        Audition_Reverse_Dance_Mode_Icon = 12,
        Bubble_Dance_Mode_Icon = 13,
        Karaoke_Dance_Mode_Icon = 14,
        Beatup_Dance_Mode_Icon = 15,
        End = 16,
    }
}
