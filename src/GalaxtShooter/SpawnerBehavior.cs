/*
 * Spawns enemies every 3 seconds, triple-shot pickups every 50 and shield pickups every 160, each
 * at a random x between xMin and xMax at the spawner's own height.
 */
using UnityEngine;
namespace GalaxtShooter
{
    public class SpawnerBehavior : MonoBehaviour
    {
        [Header("Position Props")]
        [SerializeField]private float xMin = -9f;
        [SerializeField]private float xMax = 9f;

        [Header("Prefabs")]
        [SerializeField]private GameObject enemy;
        [SerializeField]private GameObject tripleshotSkill;
        [SerializeField]private GameObject shieldSkill;
        void Start()
        {
            SpawnEnemy();
            // InvokeRepeating finds methods by name string, so renaming a spawn method silently
            // stops its spawning; the direct call above makes the first enemy appear at once
            // rather than after 3 seconds.
            InvokeRepeating("SpawnEnemy", 3f, 3f);
            InvokeRepeating("SpawnTripleshotSkill", 50f, 50f);
            InvokeRepeating("SpawnShieldSkill", 160f, 160f);

        }
        private void SpawnEnemy()
        {
            float xPos = Random.Range(xMin, xMax);
            Instantiate(enemy, new Vector3(xPos, transform.position.y, 0 ), Quaternion.identity);
        }
        private void SpawnTripleshotSkill()
        {
            float xPos = Random.Range(xMin, xMax);
            Instantiate(tripleshotSkill, new Vector3(xPos, transform.position.y, 0 ), Quaternion.identity);
        }
        private void SpawnShieldSkill()
        {
            float xPos = Random.Range(xMin, xMax);
            Instantiate(shieldSkill, new Vector3(xPos, transform.position.y, 0 ), Quaternion.identity);
        }
    }
}
