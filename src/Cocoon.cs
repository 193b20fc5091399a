/*
 * A body the soul can occupy. It takes hits, and when its health runs out it turns
 * half-transparent and untargetable, then recovers after a timer. If it was the current host when
 * it broke, it asks the soul singleton to fall back to an earlier body. SetHost lets the soul mark
 * which cocoon holds it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Cocoon : MonoBehaviour
{
    [SerializeField] int maxHp;
    [SerializeField] int hp;

    [SerializeField] bool host;
    public bool isValidTarget;

    [SerializeField] float invisibility;
    [SerializeField] float invisibilityemain;

    [SerializeField] SpriteRenderer spriteRenderer;

    Color color;

    [SerializeField] GameObject root;
    [SerializeField] Sprite rooted;

    [SerializeField] Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        // The starting colour is cached so later alpha changes keep its RGB.
        color = spriteRenderer.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isValidTarget)
        {
            invisibilityemain -= Time.deltaTime;
            // Once the timer passes zero, the cocoon is opaque and targetable again with full
            // health.
            if (invisibilityemain < 0)
            {
                spriteRenderer.color = new Color(color.r, color.g, color.b, 1f);
                isValidTarget = true;
                hp = maxHp;
            }
        }

    }

    public bool ChangeCocoon()
    {
       return SoulOfTheForrest.soulOfTheForrest.ChangeTarget(this);
    }

    public void TakeDamage()
    {
        hp--;
        // Health must drop below zero, so a cocoon with maxHp 2 breaks on the third hit after
        // recovering.
        if (hp < 0)
        {
            isValidTarget = false;
            invisibilityemain = invisibility;
            spriteRenderer.color = new Color(color.r, color.g, color.b, 0.5f);
            
            if (host)
            {
                SoulOfTheForrest.soulOfTheForrest.TakeDamage();
            } 
        }
    }

    public void ChangeState()
    {
        root.SetActive(false);
        spriteRenderer.sprite = rooted;
        animator.enabled = false;
    }

    public void SetHost(bool value)
    {
        host = value;
    }
}
