/*
 * A falling pickup that, when touched by the object named Player, plays a sound and calls
 * EnableTripleShot on that object's PlayerBehavior before destroying itself.
 */
using UnityEngine;
namespace GalaxtShooter
{
    public class TripleshotSkillBehavior : MonoBehaviour
    {
        [Header("Skill Props")]
        [SerializeField] private float speed = 5f;

        private Rigidbody2D rb2d;

        [Header("Audios")]
        [SerializeField] private AudioSource powerup;
        void Start()
        {
            rb2d = GetComponent<Rigidbody2D>();
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.name == "Player")
            {
                powerup.Play();
                other.GetComponent<PlayerBehavior>().EnableTripleShot();
                Destroy(this.gameObject);
            }
        }
        void Update()
        {        
            // Setting velocity every frame keeps a constant fall speed; the pickup is removed once
            // it drops below y = -7.
            rb2d.velocity = Vector2.down * speed;
            if (transform.position.y < -7)
                Destroy(this.gameObject);
        }
    }
}
