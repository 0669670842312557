/*
 * Applies shadow quality settings per scene and platform: Update compares the active scene's name
 * with the last one seen each frame, and on a change scans the asset's entries for that scene name
 * and applies each profile whose platform matches the running one. Matching profiles are applied
 * in list order, so the last match wins. A null asset skips all checks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QualitySettingManager : MonoBehaviour
{
    public QualitySettingAsset qualityAsset;
    public string mainScene;
    public string previousScene;

    Scene m_Scene;
    
    void SetQuality(QualitySettingProfile qualityProfile)
    {
        UnityEngine.QualitySettings.shadowDistance = qualityProfile.shadowDis;
        UnityEngine.QualitySettings.shadows = qualityProfile.shadowsType;
        UnityEngine.QualitySettings.shadowResolution = qualityProfile.shadowRes;
    }

    void CheckSceneQuality(string cur_Scenename)
    {
        Debug.Log("Checking");
        if(qualityAsset != null)
        {
            for (int i = 0; i < qualityAsset.settings.Count; i++)
            {
               if(cur_Scenename == qualityAsset.settings[i].SceneName)
                {
                    for (int k = 0; k < qualityAsset.settings[i].profiles.Count;k++)
                    {
                        if(Application.platform == qualityAsset.settings[i].profiles[k].platform)
                        {
                            Debug.Log("Apply Settings!");
                            SetQuality(qualityAsset.settings[i].profiles[k]);
                        }
                    }
                }
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_Scene = SceneManager.GetActiveScene();
        if (m_Scene.name != previousScene)
        {
            CheckSceneQuality(m_Scene.name);
            // Recording the name after the check means each scene's settings apply once until
            // another scene becomes active.
            previousScene = m_Scene.name;
        }
	}
}
