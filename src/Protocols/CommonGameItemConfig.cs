/*
 * Holds the male and female reward strings of an XML-configured reward and turns them into a
 * RewardItem through RewardItem.CreateAndFill. The string constructors build CommonItem at once.
 * The parameterless one, used for XML loading, leaves it null until SetCommonItem runs after both
 * strings are set. CommonItem is XmlIgnore, so only the strings are serialized.
 */
using ProtoBuf;
using System;
using System.Xml.Serialization;
using StaticData;

namespace Protocols
{
    /// <summary>
    /// 对应生成XML表中的配置格式
    /// </summary>
    [Serializable]
    public class CommonGameItemConfig : ICommonGameItemConfig
    {

        public CommonGameItemConfig()
        {

        }
        /// <summary>
        /// Both sexes share one string, but parsing still yields two separate lists.
        /// </summary>
        public CommonGameItemConfig(string rewardList)
        {
            MaleItemList = rewardList;
            FemaleItemList = rewardList;
            SetCommonItem();
        }
        public CommonGameItemConfig(string maleList, string femaleList)
        {
            MaleItemList = maleList;
            FemaleItemList = femaleList;
            SetCommonItem();
        }
        #region ICommonGameItemConfig  对应生成XML表中的配置格式
        //内容
        public string MaleItemList { get; set; }
        public string FemaleItemList { get; set; }
        #endregion
        /// <summary>
        /// 取前后端共用的道具配置
        /// </summary>
        [XmlIgnore]
        public RewardItem CommonItem { get; set; }
        /// <summary>
        /// 生成公共道具配置列表，客户端脚本调用
        /// </summary>
        public void SetCommonItem()
        {
            var newItem = RewardItem.CreateAndFill(this);
            CommonItem = newItem;
        }
    }

}
