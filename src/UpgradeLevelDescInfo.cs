/*
 * Value struct pairing an EUpgradeDescType with title and content strings.
 */
using UnityEngine;

public struct UpgradeLevelDescInfo
{
    public EUpgradeDescType DescType;
    public string Title;
    public string Content;
}
