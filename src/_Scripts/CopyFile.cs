using UnityEngine;
using UnityEngine.Video;

namespace _Scripts
{
    /// <summary>
    /// Builds the source and destination folder paths but copies nothing and keeps neither.
    /// </summary>
    public class CopyFile : MonoBehaviour

    {
        // Start is called before the first frame update
        void Start()
        {
            string source_dir = Application.dataPath + "/Hand Tracking Test";
            string dest_dir = Application.persistentDataPath + "";
        }
    }
}
