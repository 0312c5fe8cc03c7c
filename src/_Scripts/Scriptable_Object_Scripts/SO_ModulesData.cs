using UnityEngine;
using UnityEngine.Video;

namespace _Scripts.Scriptable_Object_Scripts
{
    /// <summary>
    /// Asset holding one module's data: a video clip, the scene to transition to, a display name
    /// and a multi-line description text.
    /// </summary>
    [CreateAssetMenu(fileName = "ModuleData", menuName = "ModuleData", order = 0)]
    public class SO_ModulesData : ScriptableObject
    {
        [Header("Module Data")] 
        public VideoClip videoClip;
        
        public string transitionSceneName;
        
        [Header("Module Info")]
        public string moduleName;

        [TextArea]
        public string descriptionText;
    }
}
