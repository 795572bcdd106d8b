using System.Collections.Generic;
using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A drama boss: name, head icon and what it wears. Attr is "type:value|type:value" with EItemType
    /// numbers as types (e.g. "3:100301|4:100401"); BossAttr holds it keyed by the EItemType names, the
    /// attribute dictionary PlayerAttrData.Merge takes.
    /// </summary>
    [ProtoContract]
    public class DramaBossConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string BossName = string.Empty;

        [ProtoMember(3)]
        public readonly string Atlas = string.Empty;

        [ProtoMember(4)]
        public readonly string HeadIcon = string.Empty;

        [ProtoMember(5)]
        public readonly string Attr = string.Empty;

        public Dictionary<string, object> BossAttr = new Dictionary<string, object>();

        public void OnInit()
        {
            if (BossAttr.Count == 0 && !string.IsNullOrEmpty(Attr))
            {
                foreach (string pair in Attr.Split('|'))
                {
                    string[] keyValue = pair.Split(':');
                    int value = 0;
                    if (keyValue.Length > 1 && int.TryParse(keyValue[1], out value))
                    {
                        BossAttr[((EItemType)int.Parse(keyValue[0])).ToString()] = value;
                    }
                }
            }
        }
    }
}
