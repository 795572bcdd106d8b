/// <summary>
/// Five top-button kinds, numbered from CollocationBtn zero through PropsBtn four.
/// </summary>
public enum EItemBagTopBtnType
{
    CollocationBtn,
    ClothesBtn,
    AccessoryBtn,
    JewelryBtn,
    PropsBtn
}
