namespace StaticData
{
    /// <summary>
    /// The modify types a worn suit's effects are looked up by; the same numbers as ETradEquipModifyType.
    /// </summary>
    public enum SuitAttributesModifyType
    {
        HandsTailEffect = ETradEquipModifyType.Hands_Tailing_Effect,
        BodyEffect = ETradEquipModifyType.Body_Effect,
    }
}
