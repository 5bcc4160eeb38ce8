/*
 * Scene-loading handlers for UI buttons: restart reloads the active scene by name, start loads the
 * next build index, and quit exits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
namespace Assets.Scripts
{
    public class ButtonsBehavior : MonoBehaviour
    {
        public void OnRestart()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        public void OnStart()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        public void OnQuit()
        {
            Application.Quit();
        }
    }
}
