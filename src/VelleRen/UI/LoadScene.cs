/*
 * Switches to the scene with the given name through SceneManager.LoadScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VelleRen.UI
{
    public class LoadScene : MonoBehaviour
    {
        public void Load(string name)
        {
            SceneManager.LoadScene(name);
        }
    }
}
