using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public void LoadGame()
    {
        // Build index 1 is the first game scene.
        SceneManager.LoadScene(1);
    }
    public void QuitGame()
    {
        // This does nothing inside the editor.
        Application.Quit();
    }
}
