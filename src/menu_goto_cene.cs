/*
 * Loads the scene named by level through Unity's SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class menu_goto_cene : MonoBehaviour
{
    public static void go(string level)
    {
        SceneManager.LoadScene(level);
    }
}
