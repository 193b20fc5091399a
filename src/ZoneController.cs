/*
 * Groups the humans placed under this object into a zone. Awake collects them and hides them
 * unless activeFromStart is set, and Start or Load makes the zone current for the soul. HumanKill
 * counts kills down, and when the last zone reaches zero it loads the ending scene. OpenNextZone
 * and GetPercent report progress to callers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ZoneController : MonoBehaviour
{
    [SerializeField]
    bool activeFromStart;
    [SerializeField] int humanCount;
    int humanCountMax;

    [SerializeField] Transform blocade;

    [SerializeField] bool last;
    public List<HumanBase> humans = new List<HumanBase>();
    private void Awake()
    {
        humans = GetComponentsInChildren<HumanBase>().ToList();
        // The count comes from the children found here, so any value set in the inspector is
        // replaced.
        humanCount = humans.Count;
        humanCountMax = humanCount;
        if(!activeFromStart)
        humans.ForEach(x => x.gameObject.SetActive(false));
    }
    private void Start()
    {
        if (activeFromStart) SoulOfTheForrest.soulOfTheForrest.ChangeZone(this);
    }
    public void Load()
    {
        Debug.Log("Load zone");
        humans.ForEach(x => x.gameObject.SetActive(true));
        SoulOfTheForrest.soulOfTheForrest.ChangeZone(this);
    }
    public void HumanKill()
    {
        humanCount--;
        // Only the zone marked last ends the game; other zones just reach zero and let
        // OpenNextZone return true.
        if(humanCount <= 0 && last)
        {
            GameManager.instance.LoadLastScene();
        }
    }
    public bool OpenNextZone()
    {
        return humanCount <= 0;
    }
    public float GetPercent()
    {
        // This is the fraction still standing: 3 of 12 gives 0.25.
        return (float)humanCount / humanCountMax;
    }
    public Transform GetNextNav()
    {
        return blocade;
    }
}
