/*
 * Drives the player ship from Input System messages: OnMove stores a direction that Update turns
 * into velocity each frame, and OnFire spawns a single or triple laser one unit above the ship.
 * Update also wraps the ship across screen edges, picks the turn animation and counts down the
 * triple-shot timer, which only OnFire checks to end triple shot. Touching an enemy freezes the
 * ship, triggers its death animation and shows the game-over text.
 */
using UnityEngine;
using UnityEngine.InputSystem;
namespace GalaxtShooter
{
    public class PlayerBehavior : MonoBehaviour
    {
        [Header("Position Props")]
        [SerializeField]private float boundsX = 11.4f;
        [SerializeField]private float boundsY = 7.7f;

        [Header("User Props")]
        [SerializeField]private float speed = 5f;
        /// <summary>
        /// Counts down only while triple shot is active; it starts at 20 seconds, and each later
        /// pickup raises it to at least 10 seconds.
        /// </summary>
        [SerializeField]private float endTripleshot = 20f;

        [Header("Prefabs")]
        [SerializeField]private GameObject laser;
        [SerializeField]private GameObject tripleLaser;
        [SerializeField]private GameObject gameoverText;

        [SerializeField]private bool tripleShot = false;
        
        /// <summary>
        /// Values 0, 1 and 2 are written as the Animator's status integer, so reordering them
        /// changes which animation plays.
        /// </summary>
        enum MovemenStatus {
            Default,
            TurnRight,
            TurnLeft
        }

        [Header("Audios")]
        [SerializeField] private AudioSource explotion;
        [SerializeField] private AudioSource laserShooting;

        #region Privated Valiables
        private Vector3 movementVec;
        private Animator anim;
        private Rigidbody2D rb2d;
        #endregion 
        
        private void Start() 
        {
            // Every run starts the ship at the world origin, whatever its position in the scene.
            transform.position = Vector3.zero;
            anim = GetComponent<Animator>();
            rb2d = GetComponent<Rigidbody2D>();
            gameoverText.SetActive(false);
        }

        private void OnMove(InputValue input)
        {
            movementVec = input.Get<Vector2>();
        }

        private void OnFire(InputValue input)
        {
            if(input.isPressed)
            {
                laserShooting.Play();
                if(tripleShot == false)
                {
                    Instantiate(laser, new Vector2(transform.position.x, transform.position.y + 1f), Quaternion.identity);
                    
                }
                else
                {
                    Instantiate(tripleLaser, new Vector2(transform.position.x, transform.position.y + 1f),Quaternion.identity);
                    // Expiry is only checked after a shot, so a timer at -0.3 still yields one
                    // triple shot; then the mode ends and the timer rests at 10 for the next
                    // pickup.
                    if(endTripleshot <= 0f)
                    {
                        tripleShot = false;
                        endTripleshot = 10f;
                    }
                }
            }
            
        }
        
        private void UpdatePlayerPos()
        {
            rb2d.velocity = new Vector2(movementVec.x * speed, movementVec.y * speed);
        }
        private void DeadZone()
        {
            Vector2 bounds = new Vector2(boundsX, boundsY);
            // Example with boundsX 11.4: x = 11.5 jumps to -11.4, keeping y; the y axis wraps the
            // same way but already at the bound itself.
            if(transform.position.x > bounds.x)
            {
                transform.position = new Vector2(-bounds.x, transform.position.y);
            }
            else if(transform.position.x < -bounds.x)
            {
                transform.position = new Vector2(bounds.x, transform.position.y);
            }
            
            if(transform.position.y >= bounds.y)
            {
                transform.position = new Vector2(transform.position.x, -bounds.y);
            }
            else if(transform.position.y <= -bounds.y)
            {
                transform.position = new Vector2(transform.position.x, bounds.y);
            }
        }
        private void UpdatePlayerAnimation()
        {
            MovemenStatus status = MovemenStatus.Default;
            
            if(movementVec.x > 0)
            {
                status = MovemenStatus.TurnRight;
            }
            else if(movementVec.x < 0)
            {
                status = MovemenStatus.TurnLeft;
            }
            anim.SetInteger("status", (int)status);
        }

        private void OnTriggerEnter2D(Collider2D other) 
        {
            if(other.gameObject.tag == "Enemy")
            {
                explotion.Play();
                // A static body ignores the velocity UpdatePlayerPos keeps writing, so the ship
                // stays put during its death animation.
                rb2d.bodyType = RigidbodyType2D.Static;
                anim.SetTrigger("death");
                gameoverText.SetActive(true);
            }
        }

        void Update()
        {
            UpdatePlayerPos();
            DeadZone();
            UpdatePlayerAnimation();
            if(tripleShot)
            {
                endTripleshot -= Time.deltaTime;
            }
        }
        private void DestroyPlayer()
        {
            Destroy(this.gameObject);
        }
        private void FreezPlater()
        {
            rb2d.bodyType = RigidbodyType2D.Static;
        }
        public void EnableTripleShot()
        {
            // Max keeps a longer remaining time: with 14 seconds left a pickup leaves 14, with 3
            // it raises the timer to 10.
            endTripleshot = Mathf.Max(endTripleshot, 10f);
            tripleShot = true;
        }
           
    }
}
