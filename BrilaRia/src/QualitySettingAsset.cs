using UnityEngine;
using System.Collections.Generic;

//Unity only supports serializitin one layer, so creating lists of lists is not supported
[System.Serializable]
public class UsedQualitySettings
{
    public string SceneName;
    public List<QualitySettingProfile> profiles;
}

[CreateAssetMenu(fileName = "QualitySetting", menuName = "QualitySettingAssets/CustomSettingAsset", order = 1)]
public class QualitySettingAsset : ScriptableObject
{
    public List<UsedQualitySettings> settings;
}
