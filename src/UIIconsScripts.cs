/*
 * Singleton HUD for three ability icons and a zone progress slider; the soul feeds it every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UIIconsScripts : MonoBehaviour
{
    [SerializeField] Image cdOneImage;
    [SerializeField] Image cdTwoImage;
    [SerializeField] Image cdThreeImage;

    [SerializeField] GameObject one;
    [SerializeField] GameObject two;
    [SerializeField] GameObject three;

    public static UIIconsScripts instance; 

    [SerializeField]
    Slider progress;

    private void Awake()
    {
        // Only the first instance registers; duplicates destroy themselves.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Takes remaining-over-base cooldown ratios and sets each fill to one minus the ratio, so 1.5
    /// s left of 6 gives 0.25 and a fill of 0.75.
    /// </summary>
    public void updateUI(float cdOne, float cdTwo, float cdThree)
    {
        cdOneImage.fillAmount = 1 - cdOne;
        cdTwoImage.fillAmount = 1 - cdTwo;
        cdThreeImage.fillAmount = 1 - cdThree;
    }

    public void UnlockAbility(int id)
    {
        // Ids other than 1 to 3 show nothing.
        if (id == 1)
        {
            one.SetActive(true);
        }

        if (id == 2)
        {
            two.SetActive(true);
        }

        if (id == 3)
        {
            three.SetActive(true);
        }
    }

    public void UpdateProgressBar(float percent)
    {
        progress.value = percent;
    }
}
