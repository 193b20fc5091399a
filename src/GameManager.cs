using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public bool pause;
    [SerializeField] GameObject pauseMenu;
    private void Awake()
    {
        // The last loaded instance always wins, so after a scene load the reference points at the
        // new scene's manager.
        instance = this;
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!pause)
            {
                PauseGame();
            }
            else
            {
                ResumeGame();
            }
        }
    }


    public void PauseGame()
    {
        pauseMenu.SetActive(true);
        pause = true;
        // Setting timeScale to 0 freezes anything scaled by Time.deltaTime. Input and this Update
        // still run, so Escape can resume.
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        pauseMenu.SetActive(false);
        pause = false;
        Time.timeScale = 1f;
    }

    public void LoadMenu()
    {
        // Scene indexes follow build order: 0 is the menu and 3 is the ending scene. Only
        // ResumeGame set time running again, so leaving the pause menu does it too.
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }
    public void LoadLastScene()
    {
        SceneManager.LoadScene(3);
    }
}
