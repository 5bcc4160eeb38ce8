/*
 * Keeps a one-hit shield glued to the object tagged Player and, on touching an enemy, starts that
 * enemy's death and removes itself.
 */
using UnityEngine;
namespace Assets.Scripts
{
    public class ShieldBehavior : MonoBehaviour
    {
        private GameObject player;
        void Start()
        {
            player = GameObject.FindWithTag("Player");
        }
        void Update()
        {
            transform.position = player.transform.position;
        }

        private void OnTriggerEnter2D(Collider2D other) {

            if(other.gameObject.tag == "Enemy")
            {
                GameObject enemy = other.gameObject;

                // Disabling the enemy's collider first stops it from triggering the player or
                // another shield while its death clip plays.
                enemy.GetComponent<BoxCollider2D>().enabled = false;
                enemy.GetComponent<Animator>().SetTrigger("death");
                enemy.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                
                Destroy(this.gameObject);
            }
        }
        
    }
}
