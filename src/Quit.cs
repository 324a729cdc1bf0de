/*
 * Logs a message and closes the running application when DoQuit is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Quit : MonoBehaviour
{
    public void DoQuit()
    {
        Debug.Log("has quit game");
        Application.Quit();
    }
}
