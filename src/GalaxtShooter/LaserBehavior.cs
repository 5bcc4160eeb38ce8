/*
 * Moves a laser upward at speed units per second, frame-rate independent, and destroys it above y
 * = 7.7.
 */
using UnityEngine;
namespace GalaxtShooter
{
    public class LaserBehavior : MonoBehaviour
    {
        [SerializeField]private float speed = 5f;
        void Update()
        {
            if (transform.position.y > 7.7f)
                Destroy(this.gameObject);
    
            transform.Translate(Vector2.up * speed * Time.deltaTime);
        }
    }
}
