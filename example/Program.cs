using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The host: starts in the menu scene and plays the commands read from standard input, one a
/// line (see README). It ends at the end of input or when the game quits.
/// </summary>
public static class Program
{
    const float FrameTime = 0.02f;
    static bool quit;

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Application.quitting += () => quit = true;
        Engine.LoadScene(0);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Run(string line)
    {
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "wait":
                    for (int i = (int)Math.Round(Number(words[1]) / FrameTime); i > 0 && !quit; i--) Engine.Frame(FrameTime);
                    break;
                case "press":
                    Input.Press(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "release":
                    Input.Release(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "tap":
                    Run("press " + words[1]);
                    Engine.Frame(FrameTime);
                    Run("release " + words[1]);
                    Engine.Frame(FrameTime);
                    break;
                case "mouse":
                    Input.Point(Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]))));
                    break;
                case "send":
                    GameObject.Find(words[1]).SendMessage(words[2]);
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            Console.WriteLine($"cannot run '{line.Trim()}': {e.Message}");
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>The screen as text: every active object, where it stands and what its parts show.</summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder($"time {Time.time:0.00}  scene {SceneManager.GetActiveScene().buildIndex}  timeScale {Time.timeScale}\n");
        foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            float angle = MathF.Atan2(g.transform.right.y, g.transform.right.x) * Mathf.Rad2Deg;
            screen.AppendLine(g.name + " " + (Vector2)g.transform.position + (Math.Abs(angle) < 0.5f ? "" : $" turned {angle:0}") + string.Concat(g.GetComponents<Component>().Select(Part)));
        }
        if (Host()) screen.AppendLine("soul's host: " + Host().name + " " + (Vector2)Host().transform.position);
        return screen.ToString();
    }

    static string Part(Component part)
    {
        switch (part)
        {
            case SpriteRenderer sprite:
                return $" sprite(alpha {sprite.color.a:0.##}{(sprite.flipX ? " flipX" : "")}{(sprite.flipY ? " flipY" : "")}{(sprite.sprite ? " " + sprite.sprite.name : "")})";
            case Animator animator:
                return $" animator({(animator.enabled ? "" : "off")}{string.Join(" ", animator.values.Where(p => p.Value).Select(p => p.Key))})";
            case AudioSource audio:
                return audio.isPlaying ? $" playing(volume {audio.volume:0.00})" : "";
            case Image image:
                return $" fill {image.fillAmount:0.00}";
            case Slider slider:
                return $" value {slider.value:0.00}";
            case VideoPlayer video:
                return $" video {video.time:0.00}/{video.clip.length:0.00}";
            default:
                return "";
        }
    }

    /// <summary>The cocoon the soul lives in, while a game runs.</summary>
    public static Cocoon Host()
    {
        SoulOfTheForrest soul = SoulOfTheForrest.soulOfTheForrest;
        return soul ? (Cocoon)typeof(SoulOfTheForrest).GetField("host", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(soul) : null;
    }
}
