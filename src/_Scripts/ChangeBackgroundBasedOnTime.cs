/*
 * Once at start, shows the day sprite for local hours 8 through 17 and the night sprite otherwise,
 * so 7:59 gives night, 8:00 gives day and 18:00 gives night.
 */
using UnityEngine;

namespace _Scripts
{
    public class ChangeBackgroundBasedOnTime : MonoBehaviour
    {
        public UnityEngine.UI.Image background;
        public Sprite day;
        public Sprite night;
        // Start is called before the first frame update
        void Start()
        {
            float currentHour = System.DateTime.Now.Hour;
            Debug.Log("Time:" + currentHour.ToString());
            if (currentHour > 7 && currentHour < 18)
            {
                Debug.Log("day");
                background.overrideSprite = day;
            }
            else
            {
                background.overrideSprite = night;
            }
        }
    }
}
