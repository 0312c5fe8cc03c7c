/*
 * Shows one module's data from an SO_ModulesData asset: it plays the module's video clip, sets
 * sceneController's scene to the transition scene and fills the name and description texts. Start
 * applies startModuleData, and the public ApplyModule_Data lets other code switch modules.
 */
using _Scripts.Scriptable_Object_Scripts;
using Landenia_Library.Attribute_Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using Scene_Controller = _Scripts.Controllers_Scripts.Scene_Controller;

public class ModuleSelection_Manager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI moduleName;
    [SerializeField] private TextMeshProUGUI moduleDescription;
    [SerializeField] private VideoPlayer videoClip;
    [SerializeField, Expandable] private SO_ModulesData startModuleData;
    [SerializeField, Expandable] private Scene_Controller sceneController;

    private void Start()
    {
        ApplyModule_Data(startModuleData);
    }

    public void ApplyModule_Data(SO_ModulesData moduleData)
    {
        // A null asset is logged and leaves the current video, scene name and texts unchanged.
        if (moduleData is null)
        {
            Debug.LogError("SO_ModulesData is null");
            return;
        }

        // A missing clip or player only skips playback; the scene name and texts are still
        // updated.
        PlayVideo_Clip(moduleData.videoClip);
        sceneController.SceneNameToLoad = moduleData.transitionSceneName;
        UpdateText_Info(moduleData.moduleName, moduleData.descriptionText);
    }

    private void PlayVideo_Clip(VideoClip clip)
    {
        if (clip is null)
        {
            Debug.LogWarning("VideoClip is null");
            return;
        }

        if (videoClip is null)
        {
            Debug.LogError("No VideoPlayer component found on this GameObject.");
            return;
        }

        videoClip.clip = clip;
        videoClip.Play();
    }

    private void UpdateText_Info(string nameModule, string descriptionText)
    {
        // Null strings become empty text.
        moduleName.text = nameModule ?? "";
        moduleDescription.text = descriptionText ?? "";
    }
}
