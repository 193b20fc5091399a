using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public void LoadGame()
    {
        // Build index 1 is the intro video, which then loads the game scene.
        SceneManager.LoadScene(1);
    }
    public void QuitGame()
    {
        // This does nothing inside the editor.
        Application.Quit();
    }
}
