/*
 * Moves an enemy straight down and handles its collisions. A laser hit destroys the laser, freezes
 * the enemy and starts its death animation; touching the object named Player clears every object
 * tagged Laser or Enemy. Enemies below y = -7 are destroyed.
 */
using UnityEngine;
namespace GalaxtShooter
{
    public class EnemyBehavior : MonoBehaviour
    {
        [Header("Enemy Props")]
        [SerializeField] private float speed = 5f;

        private Animator animator;
        private Rigidbody2D rb2d;
        private BoxCollider2D boxCollider2D;

        [Header("Audios")]
        [SerializeField] private AudioSource explotion;
        void Start()
        {
            animator = this.GetComponent<Animator>();
            rb2d = this.GetComponent<Rigidbody2D>();
            boxCollider2D = this.GetComponent<BoxCollider2D>();
        }
        void Update()
        {        
            UpdateEnemyPosition();
            if (transform.position.y < -7)
                Destroy(this.gameObject);
        }
        private void UpdateEnemyPosition()
        {
            rb2d.velocity = Vector2.down * speed;

        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            explotion.Play();   

            // The player check is by object name, not tag, so the player's GameObject must be
            // named exactly Player.
            if (other.gameObject.name == "Player")
            {
                // These arrays come from a scene-wide search, so the clearing also covers objects
                // this enemy never touched.
                GameObject[] lasersObj = GameObject.FindGameObjectsWithTag("Laser");
                GameObject[] enemyObj = GameObject.FindGameObjectsWithTag("Enemy");

                if(lasersObj != null)
                {
                    foreach(GameObject laser in lasersObj)
                        Destroy(laser);
                }

                if(enemyObj != null)
                {
                    foreach(GameObject enemy in enemyObj)
                        Destroy(enemy);
                }
            }
            else if(other.gameObject.tag == "Laser")
            {
                Destroy(other.gameObject);            
                // Making the body static keeps the velocity written in Update from moving the
                // enemy while its death clip plays.
                rb2d.bodyType = RigidbodyType2D.Static;
                animator.SetTrigger("death");
            }
        }

        /// <summary>
        /// Called by an animation event at the end of the death clip.
        /// </summary>
        private void DestroyEnemy()
        {
            Destroy(this.gameObject);
        }
        private void DisableCollider()
        {
            boxCollider2D.enabled = false;
        }
    }
}
