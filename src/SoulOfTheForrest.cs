/*
 * The player soul: a singleton that rides inside a host cocoon. Each frame it follows the host,
 * runs the mouse-driven root attack, any unlocked abilities and right-click body swapping, then
 * pushes cooldowns and zone progress to the UI. ChangeTarget is the single path for moving into a
 * cocoon. It keeps a history of up to ten earlier hosts, which TakeDamage walks back through when
 * the current host breaks, falling back to safeCocoon when the history is empty. Other scripts
 * read the soul's position through GetPosition and set the navigation target through UpdateNav.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoulOfTheForrest : MonoBehaviour
{
    /// <summary>
    /// Earlier hosts, newest last, capped at ten by ChangeTarget.
    /// </summary>
    private List<Cocoon> lastCocoon = new List<Cocoon>();

    public static SoulOfTheForrest soulOfTheForrest;

    [HideInInspector]
    public bool charmed;

    private void Awake()
    {
        // The first instance claims the static field; any later one destroys its own object.
        if (soulOfTheForrest == null)
        {
            soulOfTheForrest = this;
        }
        else
        {
            Destroy(gameObject);
        }    
    }

    [SerializeField] Cocoon host;

    //RootAttack stuff
    [SerializeField] private Transform rootAttackTransform;
    
    [SerializeField] private float extendSpeed;
    [SerializeField] private float maxDistance;
    [SerializeField] private bool extending;
    [SerializeField] private bool retracting;
    private float extendTimer;
    private Vector2 direction;
    private Camera cam;

    [SerializeField] Transform target;
    [SerializeField] Transform headRootAttack;
    [SerializeField] float startOffset;

    RootAttack rootAttack;
    [SerializeField] private Animator m_Animator;

    private UIIconsScripts uIIconsScripts;

    //Zones
    [SerializeField] ZoneController currentZone;

    //Abilities
    [SerializeField] bool ThrowAttackUnlocked;
    [SerializeField] bool RootEruptionUnlocked;
    [SerializeField] bool CharmAttackUnlocked;

    //Cone attack
    [SerializeField] KeyCode throwCone;
    [SerializeField] float throwBaseCd;
    float throwCDRemain;

    [SerializeField] GameObject Cone;

    // Root eruption
    [SerializeField] KeyCode rootEruption;
    [SerializeField] float rootEruptionBaseCd;
    float rootEruptionCDRemain;
    [SerializeField] GameObject rootEruptionPrefab;

    //Family charm attack
    [SerializeField] KeyCode charm;
    [SerializeField] float charmDuration;
    [SerializeField] float charmBaseCd;
    float charmCDRemain;

    [SerializeField] Cocoon safeCocoon;


    // Start is called before the first frame update
    void Start()
    {
        this.rootAttack = rootAttackTransform.GetComponentInChildren<RootAttack>();
        uIIconsScripts = UIIconsScripts.instance;
        cam = Camera.main;
        UpdateArrow();
    }

    // Update is called once per frame
    void Update()
    {
        // The soul sits on its host every frame, so GetPosition reports the host's position as of
        // this frame.
        transform.position = host.transform.position;
        RootAttack();

        // Ability methods, cooldown ticks included, only run once the ability is unlocked.
        if (ThrowAttackUnlocked)
        {
            ThrowAttack();
        }

        if (RootEruptionUnlocked)
        {
            RootEruption();
        }

        if (CharmAttackUnlocked)
        {
            CharmAttack();
        }
        
        CocoonChange();

        updateUI();
    }

    public void UnlockAbility(int id)
    {
        UIIconsScripts.instance.UnlockAbility(id);
        if (id == 1)
        {
            ThrowAttackUnlocked = true;
        }
        if (id == 2)
        {
            RootEruptionUnlocked = true;
        }
        if (id == 3)
        {
            CharmAttackUnlocked = true;
        }
    }

   

    void updateUI()
    {
        // Each ratio is remaining over base cooldown. Cooldowns keep counting past zero, so these
        // ratios can be negative.
        uIIconsScripts.updateUI(throwCDRemain / throwBaseCd, rootEruptionCDRemain / rootEruptionBaseCd, charmCDRemain / charmBaseCd);
        uIIconsScripts.UpdateProgressBar(currentZone.GetPercent());
    }

    void RootAttack()
    {
        // A new press is ignored while the root is still retracting, and the aim direction is
        // fixed at the moment of the press.
        if (Input.GetMouseButtonDown(0) && !retracting)
        {
            extending = true;
            extendTimer = 0;
            direction = GetNewMouseDirection();
            rootAttack.Activate(true);
            SoundManager.instance.PlayRoot();
            m_Animator.ResetTrigger("Reset");
            if (direction.x > 0)
            {
                rootAttack.Flip(false);
                m_Animator.SetTrigger("Attack");
                m_Animator.ResetTrigger("AttackFlipped");
            }
            else
            {
                rootAttack.Flip(true);
                m_Animator.SetTrigger("AttackFlipped");
                m_Animator.ResetTrigger("Attack");
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            RetractRoot();
        }

        // The timer grows while the button is held and shrinks four times as fast otherwise. For
        // example, after a 0.5 s hold it takes 0.125 s after release to fall below zero and end
        // retraction.
        if (Input.GetMouseButton(0) && !retracting && extending)
        {
            extendTimer += Time.deltaTime;
        }
        else
        {
            extendTimer -= Time.deltaTime * 4;
        }

        if (extendTimer < 0)
        {
            retracting = false;
        }

        rootAttackTransform.right = direction.normalized;
        // Adds a 25 degree tilt whose sign follows the side being aimed at.
        rootAttackTransform.rotation *= Quaternion.Euler(0, 0, direction.x > 0 ? 25 : -25);
        // The root object is only shown while extending or retracting.
        rootAttackTransform.gameObject.SetActive(extending || retracting);
    }

    public void RetractRoot()
    {
        SoundManager.instance.StopRoot();
        extending = false;
        retracting = true;
        rootAttack.Activate(false);
        m_Animator.ResetTrigger("Attack");
        m_Animator.ResetTrigger("AttackFlipped");
        m_Animator.SetTrigger("Reset");
    }

    public Vector2 GetNewMouseDirection()
    {
        return ((Vector2)cam.ScreenToWorldPoint(Input.mousePosition) - (Vector2)transform.position).normalized;
    }

    void ThrowAttack()
    {

        // Cooldowns are checked with <= 0 and decremented every frame, so they drift negative
        // until the next use.
        if (Input.GetKeyDown(throwCone) && throwCDRemain <= 0)
        {
            Instantiate(Cone, transform.position, Quaternion.identity).GetComponent<ConeScript>().ThrowMe(GetNewMouseDirection());

            throwCDRemain = throwBaseCd;
        }

        throwCDRemain -= Time.deltaTime;    
    }

    void RootEruption()
    {
        if (Input.GetKeyDown(rootEruption) && rootEruptionCDRemain <= 0)
        {
            SoundManager.instance.PlayRootFromBellow();
            Instantiate(rootEruptionPrefab, (Vector2)cam.ScreenToWorldPoint(Input.mousePosition), Quaternion.identity);

            rootEruptionCDRemain = rootEruptionBaseCd;
        }

        rootEruptionCDRemain -= Time.deltaTime;
    }

    void CharmAttack()
    {
        if (Input.GetKeyDown(charm) && charmCDRemain <= 0)
        {
            SoundManager.instance.PlayDust();
            charmed = true;
            // Invoke looks the method up by name, so renaming EndCharm breaks the timer.
            Invoke("EndCharm", charmDuration);
            charmCDRemain = charmBaseCd;
        }

        charmCDRemain -= Time.deltaTime;
    }

    void EndCharm()
    {
        charmed = false;
    }

    public void CocoonChange()
    {
        if (Input.GetMouseButtonDown(1))
        {
            // GetRayIntersection tests 2D colliders along the camera ray under the cursor.
            RaycastHit2D hit = Physics2D.GetRayIntersection(cam.ScreenPointToRay(Input.mousePosition));
            if (hit)
            {
                if (hit.transform.tag == "Cocoon")
                {
                    Cocoon c = hit.transform.GetComponent<Cocoon>();

                    // Broken cocoons are not valid targets, so they cannot be entered.
                    if (c.isValidTarget)
                    {
                        ChangeTarget(c);
                    }


                }
            }
        }
    }

    public void ChangeZone(ZoneController newZone)
    {
        currentZone = newZone;
    }

    public bool ChangeTarget(Cocoon target, bool damaged = false)
    {
        // Choosing the current host changes nothing and returns false.
        if (target == host)
        {
            return false;
        }

        // Damage fallbacks do not push the broken host, so it is not returned to later. For
        // example, history [A, B] with host C damaged leaves host B and history [A].
        if (!damaged)
        {
            lastCocoon.Add(host);
            if (lastCocoon.Count > 10)
            {
                lastCocoon.RemoveAt(0);
            }
        }

        host.SetHost(false);
        target.SetHost(true);

        host = target;

        // Swapping cancels the root attack, which hides the root on the next frame.
        extendTimer = 0;
        retracting = false;
        extending = false;
        return true;
    }

    public void TakeDamage()
    {
        if (lastCocoon.Count <= 0)
        {
            ChangeTarget(safeCocoon, true);
            return;
        }
        ChangeTarget(lastCocoon[lastCocoon.Count-1], true);
        lastCocoon.RemoveAt(lastCocoon.Count - 1);
    }

    public void UpdateNav(Transform transform)
    {
        // The arrow is refreshed at once so it follows the new target.
        target = transform;
        UpdateArrow();
    }

    public void UpdateArrow()
    {
        if (target == null)
        {
            ArrowGuide.arrowGuide.HideArrow(false, null);
        }
        else
        {
            ArrowGuide.arrowGuide.HideArrow(true, target);
        }
    }

    public Vector2 GetPosition()
    {
        // Drops z and returns the 2D position.
        return transform.position;
    }
}
