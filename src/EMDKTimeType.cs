/// <summary>
/// Four time types, numbered zero to three in declared order.
/// </summary>
public enum EMDKTimeType
{
    MDKTimeType1,
    MDKTimeType2,
    MDKTimeType3,
    MDKTimeType4
}
