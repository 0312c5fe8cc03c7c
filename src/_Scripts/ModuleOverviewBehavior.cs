/*
 * Drives a module tile on a selection screen. Hovering hides every listed video background and
 * fades this module's own in, and leaving fades it out. A click or MainMenu fades a black overlay
 * in and then loads a scene asynchronously. Start copies the shared video list, overlay and click
 * sound from the ModuleData on eventSystem, so that object must carry one. The pointer handlers
 * only set flags, and FixedUpdate does the fading step by step.
 */
using UnityEngine;
using  UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;
namespace _Scripts
{
    public class ModuleOverviewBehavior : MonoBehaviour , IPointerEnterHandler , IPointerExitHandler, IPointerClickHandler
    {

        /// <summary>
        /// In FixedUpdate, Time.deltaTime is the fixed step. With the default 0.02 s, alpha moves
        /// 0.03 per step, so a full fade takes about 34 steps, near 0.67 s.
        /// </summary>
        private  float transitionSpeed = 1.5f;
        /// <summary>
        /// The overlay alpha rises by this value times the step, which is 0.02 per step at the
        /// default rate, so about 50 steps or 1 s.
        /// </summary>
        private float timeToTransitionScene = 1f;
        private float timeToLoadInScene = 1f;
        public string openThisSceneOnClick;
        private AudioSource buttonClickSound;
        public GameObject eventSystem;
        public VideoPlayer thisModulesVideoBackground;
        VideoPlayer[] allVideoPlayerBackgrounds;
        Image fadeToBlack;
        private bool loadInOurVideo;
        private bool fadeOutOurVideo;
        private bool loadInOurScene;
        private bool transitionScene;
        
        // Start is called before the first frame update
        
        void Start()
        {
            this.allVideoPlayerBackgrounds = this.eventSystem.GetComponent<ModuleData>().allVideoPlayerBackgrounds;
            this.fadeToBlack = this.eventSystem.GetComponent<ModuleData>().fadeToBlack;
            this.buttonClickSound = this.eventSystem.GetComponent<ModuleData>().buttonClickSound;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Each listed background is made transparent and inactive. FixedUpdate then
            // reactivates only this module's video and fades it in.
            foreach(VideoPlayer videoPlayerBackground in this.allVideoPlayerBackgrounds)
            {
                videoPlayerBackground.gameObject.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
                videoPlayerBackground.gameObject.SetActive(false);  
            }
            loadInOurVideo = true;
            fadeOutOurVideo = false;
        }
        public void OnPointerExit(PointerEventData eventData)
        {

            fadeOutOurVideo = true;
            loadInOurVideo = false;           
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            
            this.buttonClickSound.Play();
            // Resetting alpha to 0 makes the fade to black start from clear, even if an earlier
            // fade left the overlay partly dark.
            this.fadeToBlack.color = new Color(0, 0, 0, 0);
            transitionScene = true;
        }



        /// <summary>
        /// Reuses the click transition with the scene name replaced by Home. Unlike a click, it
        /// does not reset the overlay alpha first.
        /// </summary>
        public void MainMenu()
        {
            Debug.Log("main menu");
            this.openThisSceneOnClick = "Home";
            this.buttonClickSound.Play();
            transitionScene = true;
        }
        private void FixedUpdate()
        {
            if (this.loadInOurVideo)
            {

                this.thisModulesVideoBackground.gameObject.SetActive(true);
                this.thisModulesVideoBackground.gameObject.GetComponent<RawImage>().color = 
                    new Color(1, 1, 1, thisModulesVideoBackground.gameObject.GetComponent<RawImage>().color.a +  this.transitionSpeed * Time.deltaTime);

                if (this.thisModulesVideoBackground.gameObject.GetComponent<RawImage>().color.a > 0.99f)
                {
                    this.loadInOurVideo = false;
                }
            }

            if (this.fadeOutOurVideo)
            {
                this.thisModulesVideoBackground.gameObject.GetComponent<RawImage>().color =
                    new Color(1, 1, 1, this.thisModulesVideoBackground.gameObject.GetComponent<RawImage>().color.a - this.transitionSpeed * Time.deltaTime);

                // The last step can take alpha just below zero, so that counts as faded out too.
                if (this.thisModulesVideoBackground.gameObject.GetComponent<RawImage>().color.a <= 0f)
                {
                    this.fadeOutOurVideo = false;
                }
            }



            if (this.transitionScene)
            {
                this.fadeToBlack.color = new Color(0, 0, 0, this.fadeToBlack.color.a + Time.deltaTime * this.timeToTransitionScene);
                this.fadeToBlack.gameObject.SetActive(true);

                if (this.fadeToBlack.color.a > 0.99f)
                {
                    // The flag is cleared before loading, so LoadSceneAsync is requested once and
                    // not on every remaining physics step.
                    this.transitionScene = false;
                    SceneManager.LoadSceneAsync(openThisSceneOnClick);
                }
            }

        }
    }

}
