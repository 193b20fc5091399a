/*
 * One audio hub reached through the static instance, where each Play or Stop method drives a
 * single serialized AudioSource. PlaySecondBG starts the second track and crossfades into it from
 * the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{

    public static SoundManager instance;
    [SerializeField]
    AudioSource firstBgMusic;
    [SerializeField]
    AudioSource secondBgMusic;

    [SerializeField] AudioSource dyingScreamM;
    [SerializeField] AudioSource dyingScreamF;
    [SerializeField] AudioSource shoot;
    [SerializeField] AudioSource explosion;
    [SerializeField] AudioSource dust;
    [SerializeField] AudioSource root;
    [SerializeField] AudioSource rootFromBellow;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void PlayGunShot()
    {
        shoot.Play();
    }
    public void PlayScramF()
    {
        dyingScreamF.Play();
    }
    public void PlayScreamM()
    {
        dyingScreamM.Play();
    }
    public void PlayExplosion()
    {
        explosion.Play();
    }
    public void PlayDust()
    {
        dust.Play();
    }
    public void PlayRoot()
    {
        root.Play();
    }
    public void StopRoot()
    {
        root.Stop();
    }
    public void PlayRootFromBellow()
    {
        rootFromBellow.Play();
    }
    public void PlayFirstBG()
    {
        firstBgMusic.Play();
    }
    public void PlaySecondBG()
    {
        secondBgMusic.Play();
        StartCoroutine(PlaySecond());
    }

    System.Collections.IEnumerator PlaySecond()
    {
        // 100 steps of 0.01 move each volume by a full 1.0, so a first track at 1 fades to 0 while
        // a second at 0 rises to 1. Each wait lasts at least 0.01 s and one frame, so at low frame
        // rates the fade takes longer than a second.
        for (int i = 0; i < 100; i++)
        {
            firstBgMusic.volume -= .01f;
            secondBgMusic.volume += .01f;
            yield return new WaitForSeconds(.01f);
        }
    }
}
