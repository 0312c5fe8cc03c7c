using UnityEngine;

namespace _Scripts
{
    /// <summary>
    /// Speeds up the music during play and logs game over once every building is down (inactive).
    /// </summary>
    public class ModuleThreeGameManager : MonoBehaviour
    {
        public GameObject heart1;
        public GameObject heart2;
        public GameObject heart3;
        public GameObject[] buildings;
        public GameObject ufo1;
        public AudioSource backgroundMusic;
        public float soundSpeedUpScalar = 1;

        bool gameBeingPlayed = false;
        void FixedUpdate()
        {
            if (this.gameBeingPlayed)
            {
                // Pitch grows by soundSpeedUpScalar per second with no upper limit.
                this.backgroundMusic.pitch += Time.deltaTime * soundSpeedUpScalar;


            }

            // An empty buildings array also counts as all down.
            float buildingsDown = 0;
            foreach (GameObject building in this.buildings)
            {
                if (!building.activeSelf)
                {
                    buildingsDown += 1;
                }
            }
            if (buildingsDown == this.buildings.Length)
            {
                Debug.Log("Gameover");
            }

        }

        /// <summary>
        /// Sets the play flag and the enemy's bombing and movement speeds.
        /// </summary>
        public void StartNewGame()
        {
            this.gameBeingPlayed = true;
            this.ufo1.GetComponent<EnemyJetController>().speedOfBombing = 3f;
            this.ufo1.GetComponent<EnemyJetController>().speedOfUFO = 20f;

        }
    }

}
