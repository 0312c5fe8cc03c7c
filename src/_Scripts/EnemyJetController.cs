/*
 * Moves a UFO image around a bounded area, drops bombs on a timer, and runs a destroy-and-respawn
 * cycle driven by health. Each physics step, Perlin noise sampled at slowly advancing coordinates
 * picks a direction sign per axis. That new direction only reaches the Rigidbody2D when the ship
 * crosses a bound, which also redraws both speeds from noise scaled by speedOfUFO. Health below
 * zero swaps the sprite, stops the ship and disables its collider. A per-step countdown then
 * respawns it at a random anchored position. While alive, an exact red tint is reset to white
 * after a short countdown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Scripts
{
    public class EnemyJetController : MonoBehaviour
    {
        public float health = 10.0f;
        public Sprite destructionImage;
        public Sprite ufoImage;
        public AudioSource destructionSound;

        /// <summary>
        /// Noise sample coordinates. The x sign uses (_w, _x) and the y sign uses (_y, _z), and the
        /// pairs start at different values, so the two axes follow different noise paths.
        /// </summary>
        float _w;
        float _x = 15.0f;
        float _y = 30.0f;
        float _z = 24.0f;
    
        /// <summary>
        /// Polarity is the sign of each velocity axis and Scalar its magnitude; velocity is always
        /// rebuilt as (polarity × scalar) per axis.
        /// </summary>
        float _xPolarity = 1.0f;
        float _yPolarity = 1.0f;
        float _xScalar = 30.0f;
        float _yScalar = 30.0f;

        public GameObject ufoBomb;
        public float speedOfUFO = 20.0f;
        public float speedOfBombing = 3.0f;

        public float difficultyScalar = 1.0f;

        private float _timeSinceBombWasDropped;

    
        private static bool CompareColors(Color color1, Color color2)
        {
            return color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a;
        }
    


        // Start is called before the first frame update
        void Start()
        {
            // With the initial polarities of 1 and scalars of 30, the ship starts moving at (30,
            // 30).
            gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(_xPolarity * _xScalar, _yPolarity * _yScalar, 0);
        
        }
        private float countDownForColor = .1F;

        private bool timerStarted = false;

        public bool shipDestroyed;
        public float timeToRespawnShip = 1;
        void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so with difficultyScalar 1
            // speedOfUFO grows by about 1 per second of play, even while the ship is destroyed.
            speedOfUFO += Time.deltaTime * difficultyScalar;
            // The test is strictly below zero, so health reaching exactly 0 does not destroy the
            // ship.
            if (health < 0 )
            {
                // Destroy Ship and Respawn.
                health = 10;
                gameObject.GetComponent<Image>().overrideSprite = destructionImage;
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(0,0,0);
                shipDestroyed = true;
                timeToRespawnShip = 1;
                gameObject.GetComponent<Image>().color = new Color(1f,1f,1f, 1f);
                destructionSound.Play();
                // The collider stays off until respawn, so a destroyed ship cannot be hit again.
                gameObject.GetComponent<PolygonCollider2D>().enabled = false;


            }
            if (shipDestroyed)
            {
                Debug.Log("Decrement;");
                // The countdown drops by 0.01 per physics step, not per second. From 1 it goes
                // negative after about 101 steps, so the real delay depends on the fixed timestep.
                timeToRespawnShip -= .01f;
            }

            if (shipDestroyed && timeToRespawnShip < 0)
            {
                Debug.Log("respawningShip");
                shipDestroyed = false;
                // The position is set on the RectTransform's anchoredPosition, so these ranges are
                // in the parent UI's units, not world units.
                float randomX = Random.Range(-900.0f, 900.0f);
                float randomY = Random.Range(-400.0f, 400.0f);
                gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(randomX,randomY);
                Debug.Log("RandomX:"+randomX+", RandomY:"+randomY);
                // Respawn reuses the polarities and scalars left from before destruction. On the
                // same step, the alive branch below also runs.
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(_xPolarity * _xScalar, _yPolarity * _yScalar, 0);
                gameObject.GetComponent<Image>().overrideSprite = ufoImage;
                gameObject.GetComponent<PolygonCollider2D>().enabled = true;

            }

            
            
            if (!shipDestroyed)
            {
                
                // The flash timer starts only on an exact (1, 0, 0, 1) color and only if it is not
                // already running.
                if (CompareColors(gameObject.GetComponent<Image>().color, new Color(1f,0f,0f, 1f)) && !timerStarted)
                {
                   
                    timerStarted = true;
                    countDownForColor = .1f;
                }
               
                // The countdown decreases even when the timer is off, but it only acts while
                // timerStarted is set. A flash lasts about 11 steps: 0.1 minus 0.01 per step.
                countDownForColor -= .01f;
               
                if (countDownForColor < 0 && timerStarted)
                {
                   
                    timerStarted = false;
                    gameObject.GetComponent<Image>().color = new Color(1f,1f,1f, 1f);
                }


                // Each step moves every coordinate by 0.01, so the noise, and with it the chosen
                // signs, changes gradually rather than jumping.
                _w = _w + 0.01f;
                _x = _x + 0.01f;
                _y = _y + 0.01f;
                _z = _z + 0.01f;

                if (Mathf.PerlinNoise(_w,_x) > .500)
                {
                    _xPolarity = 1;
                }
                else
                {
                    _xPolarity = -1;

                }
                if (Mathf.PerlinNoise(_y,_z) > .500)
                {
                    _yPolarity = 1;
                }
                else
                {
                    _yPolarity = -1;

                }

                // The bounds use the transform's world position, while respawn uses anchored
                // position. Past a bound, the ship gets the inward sign and new speeds; for
                // example, noise 0.6 with speedOfUFO 20 gives a speed of 12.
                if (gameObject.transform.position.x < -90f)
                {
                    // The x speed is drawn from the (_y, _z) noise and the y speed from (_w, _x),
                    // crossing the pairs used for the signs.
                    _xScalar =Mathf.PerlinNoise(_y,_z) * speedOfUFO;

                    _yScalar = Mathf.PerlinNoise(_w, _x) * speedOfUFO;
                    _xPolarity = 1;
                    gameObject.GetComponent<Rigidbody2D>().velocity =
                        new Vector3(_xPolarity * _xScalar, _yPolarity * _yScalar, 0);
                }

                if (gameObject.transform.position.x > 90f)
                {
                    _xPolarity = -1;
                    _xScalar =Mathf.PerlinNoise(_y,_z) * speedOfUFO;

                    _yScalar = Mathf.PerlinNoise(_w, _x) * speedOfUFO;
                    gameObject.GetComponent<Rigidbody2D>().velocity =
                        new Vector3(_xPolarity * _xScalar, _yPolarity * _yScalar, 0);
                }

                if (gameObject.transform.position.y < -30f)
                {
                    _yPolarity = 1;
                    _xScalar =Mathf.PerlinNoise(_y,_z) * speedOfUFO;

                    _yScalar = Mathf.PerlinNoise(_w, _x) * speedOfUFO;
                    gameObject.GetComponent<Rigidbody2D>().velocity =
                        new Vector3(_xPolarity * _xScalar, _yPolarity * _yScalar, 0);
                }

                if (gameObject.transform.position.y > 50f)
                {
                    _yPolarity = -1;
                    _xScalar =Mathf.PerlinNoise(_y,_z) * speedOfUFO;

                    _yScalar = Mathf.PerlinNoise(_w, _x) * speedOfUFO;
                    gameObject.GetComponent<Rigidbody2D>().velocity =
                        new Vector3(_xPolarity * _xScalar, _yPolarity * _yScalar, 0);
                }



                //If you have spawned a bomb, reset the time to 0;
                if (_timeSinceBombWasDropped > speedOfBombing)
                {
                    _timeSinceBombWasDropped = 0;
                    // The bomb spawns at the ship's position. SetParent keeps its world scale by
                    // changing its local scale, so the prefab's local scale is restored afterward.
                    var bomb = Instantiate(ufoBomb, gameObject.transform.position, Quaternion.identity);
                    Vector3 originalScale = bomb.transform.localScale;
                    bomb.transform.SetParent(this.gameObject.transform);
                    bomb.transform.localScale = originalScale;
                }

                // Time accumulates only while the ship is alive; the first bomb drops once more
                // than speedOfBombing seconds have passed.
                _timeSinceBombWasDropped += Time.deltaTime;
            }
        }
    }
}
