/*
 * Keeps the player's on/off settings in memory and applies the immediate side effects of some of
 * them. Values come either from the server as byte pairs through UpdatePlayerSettings or one at a
 * time through UpdatePlayerSettingsByType. Both paths store the value and then call
 * ApplyPlayerSetting. Reading a setting that was never stored gives false.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocols;
using StaticData;

/// <summary>
/// 玩家设置数据存储
/// </summary>
public class PlayerSettingsData
{
    /// <summary>
    /// A missing key counts as off.
    /// </summary>
    private readonly Dictionary<EPlayerSettingType, bool> m_SettingsDict;

    public PlayerSettingsData()
    {
        m_SettingsDict = new Dictionary<EPlayerSettingType, bool>();
    }

    /// <summary>
    /// 获取选项类型对应的开关和关闭状态
    /// </summary>
    /// <param name="switchType"></param>
    /// <returns></returns>
    public bool GetPlayerSettingsByType(EPlayerSettingType switchType)
    {
        return (m_SettingsDict.ContainsKey(switchType) && m_SettingsDict[switchType]);
    }

    /// <summary>
    /// 更新开关数据
    /// </summary>
    /// <param name="switchType"></param>
    /// <param name="isOn"></param>
    public void UpdatePlayerSettingsByType(EPlayerSettingType switchType, bool isOn)
    {
        // Both branches end with the key mapped to isOn. ApplyPlayerSetting runs even when the
        // value did not change.
        if (m_SettingsDict.ContainsKey(switchType))
        {
            m_SettingsDict[switchType] = isOn;
        }
        else
        {
            m_SettingsDict.Add(switchType, isOn);
        }

        //设置会立即生效的游戏设置处理
        ApplyPlayerSetting(switchType, isOn);
    }

    /// <summary>
    /// 使用服务器数据更新设置
    /// </summary>
    public void UpdatePlayerSettings(Dictionary<byte, byte> dict)
    {
        if (dict != null)
        {
            foreach (var kvp in dict)
            {
                // Each byte key is cast straight to the enum, and any non-zero byte counts as on,
                // e.g. 2 gives true. A null dictionary is ignored.
                EPlayerSettingType settingType = (EPlayerSettingType)kvp.Key;
                bool isOn = kvp.Value == 0 ? false : true;
                if (m_SettingsDict.ContainsKey(settingType))
                {
                    m_SettingsDict[settingType] = isOn;
                }
                else
                {
                    m_SettingsDict.Add(settingType, isOn);
                }
                //设置立即生效的游戏设置处理
                ApplyPlayerSetting(settingType, isOn);
            }
        }
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearData()
    {
        // Only the stored values are dropped. Nothing is reapplied, so effects already set, such
        // as background music, stay until the next update.
        m_SettingsDict.Clear();
    }

    /// <summary>
    /// 应用游戏设置开关
    /// </summary>
    /// <param name="settingType"></param>
    /// <param name="isOn"></param>
    private void ApplyPlayerSetting(EPlayerSettingType settingType, bool isOn)
    {
        switch (settingType)
        {
            case EPlayerSettingType.BackgroundMusic://后台音乐
                BgMusicManager.Instance.EnableBgMusic = isOn;
                break;
            case EPlayerSettingType.ClothSpecialEffects://衣服特效
                // The effect layer is toggled on the current scene's camera, and only when a scene
                // exists.
                if (MSceneBehaviour.Current != null) { MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_Effect }, isOn); }
                break;
            case EPlayerSettingType.StrangerInvite://拒绝陌生人组队
                // For this setting and the next one, isOn is not read. Any update, on or off,
                // hides the open views.
                CommonUI.Instance.BeInvitedSceneView.HideAll();
                break;
            case EPlayerSettingType.ApplyForCouple://拒绝别人表白
                CommonUI.Instance.ExpressLoveControl.HideAll();
                break;
            default:
                break;
        }
    }
}
