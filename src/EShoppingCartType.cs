/// <summary>
/// Two cart kinds; MallCart is zero and QuickCart is one.
/// </summary>
public enum EShoppingCartType
{
    MallCart,
    QuickCart
}
