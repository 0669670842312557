/*
 * Asset holding shadow type, distance and resolution to apply on one runtime platform.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "QualitySettingProfile", menuName = "QualitySettingAssets/QualitySettingProfile", order = 2)]
public class QualitySettingProfile : ScriptableObject
{
    public ShadowQuality shadowsType;
    public float shadowDis;
    public ShadowResolution shadowRes;
    public RuntimePlatform platform;
}
