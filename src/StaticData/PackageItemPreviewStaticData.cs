/*
 * Turns two descriptor strings from protobuf data into male and female lists of item previews.
 * OnInit runs one parser on each string after loading, and the parser appends one
 * PackageItemPreivewInfo per well-formed group to the matching list. Malformed groups are dropped
 * without any error.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace StaticData
{
    /// <summary>
    /// One parsed group, with id, count and time taken from its first three comma fields in that
    /// order.
    /// </summary>
    public class PackageItemPreivewInfo
    {
        public int id;
        public int count;
        public int time;
    }
    [ProtoContract]
    public class PackageItemPreviewStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string MaleGroupDesc;

        [ProtoMember(3)]
        public readonly string FemaleGroupDesc;

        public List<PackageItemPreivewInfo> MaleGroupItemPreviewList = new List<PackageItemPreivewInfo>(); 

        public List<PackageItemPreivewInfo> FemaleGroupItemPreviewList = new List<PackageItemPreivewInfo>();

        /// <summary>
        /// The lists are not cleared here, so a second call appends every entry a second time.
        /// </summary>
        public void OnInit()
        {
            ParseGroupItemPreviewList(MaleGroupDesc, MaleGroupItemPreviewList);
            ParseGroupItemPreviewList(FemaleGroupDesc, FemaleGroupItemPreviewList);
        }

        /// <summary>
        /// Groups are separated by '|' and fields within a group by ','. For example,
        /// "101,2,0|102,1,7" yields two entries. A null desc yields nothing. An empty desc yields
        /// nothing.
        /// </summary>
        private void ParseGroupItemPreviewList(string desc, List<PackageItemPreivewInfo> list)
        {
            if (desc == null)
            {
                return;
            }
            var groups = desc.Split('|');
            foreach (var group in groups)
            {
                var parts = group.Split(',');
                // Short groups are skipped and fields past the third are ignored, so
                // "101,2|103,1,0,9" yields only id 103, count 1, time 0.
                if (parts.Length < 3)
                {
                    continue;
                }
                var info = new PackageItemPreivewInfo();
                // A failed parse drops the whole group; info is added only at the end, so partly
                // filled entries never reach the list.
                if (!int.TryParse(parts[0], out info.id))
                {
                    continue;
                }
                if (!int.TryParse(parts[1], out info.count))
                {
                    continue;
                }
                if (!int.TryParse(parts[2], out info.time))
                {
                    continue;
                }
                list.Add(info);
            }
        }
    }
}
