/*
 * When the video reaches its end, loads build index 2, or index 0 when outro is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class VideoPlayerController : MonoBehaviour
{

    [SerializeField] VideoPlayer videoPlayer;
    public bool outro;

    // Use this for initialization
    void Start()
    {
        videoPlayer.loopPointReached += CheckOver;

    }

    void CheckOver(VideoPlayer vp)
    {
        if (!outro)
        {
            SceneManager.LoadScene(2);
        }
        else
        {
            SceneManager.LoadScene(0);
        }
    }
}
