/*
 * A falling pickup that, when the object named Player touches it, plays a sound and spawns the
 * shield prefab, which then follows the player.
 */
using UnityEngine;
namespace Assets.Scripts
{
    public class ShieldSkillBehavior : MonoBehaviour
    {
        [Header("props")]
        [SerializeField] private float speed = 5f;
        [Header("prefabs")]
        [SerializeField] private GameObject shield;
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
                Instantiate(shield);

                Destroy(this.gameObject);
            }
        }
        void Update()
        {        
            // Velocity is reset every frame, so the pickup falls at a constant speed until it
            // drops below y = -7 and is destroyed.
            rb2d.velocity = Vector2.down * speed;
            if (transform.position.y < -7)
                Destroy(this.gameObject);
        }
    }
}
