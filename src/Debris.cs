/*
 * Plays the listed particle systems in a short burst when something enters this object's trigger,
 * and keeps them deactivated otherwise. A new trigger restarts the one-second burst rather than
 * overlapping it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Debris : MonoBehaviour
{
    [SerializeField] private List<ParticleSystem> particles;

    private Coroutine particlesCo;

    void Start()
    {
        // Hidden at start so they appear only during a burst.
        particles.ForEach(x => { x.gameObject.SetActive(false); });
    }

    void OnTriggerEnter()
    {
        Play(1f);
    }

    void Play(float duration)
    {
        // Stop initial coroutine
        if (particlesCo != null)
            StopCoroutine(particlesCo);

        // A second hit within the burst restarts the timer, so the particles stay on for a full
        // second after the last hit.
        particlesCo = StartCoroutine(PlayNumerator(duration));
    }

    IEnumerator PlayNumerator(float duration)
    {
        // Play
        particles.ForEach(x => { x.gameObject.SetActive(true); x.Play(); });

        // Pause
        yield return new WaitForSecondsRealtime(duration);

        // Stop
        particles.ForEach(x => { x.gameObject.SetActive(false); });
    }
}
