/*
 * Plays a timed burn. Play records the start time, and each frame after that Update passes the
 * remaining share of the duration to the fire_wiggle components and starts any idle fire or smoke
 * systems.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    [SerializeField] List<ParticleSystem> smoke;
    [SerializeField] List<ParticleSystem> fire;
    [SerializeField] List<fire_wiggle> fireK;
    float duration;    
    float starttime;
    bool play;
    void Update() {
        // With duration 10, four seconds after Play this is 1 - 4/10 = 0.6.
        ChangeFire(1f - ((Time.realtimeSinceStartup-starttime)/(duration)));
    }
    void ChangeFire(float t){
        if(!play) return;
        fireK.ForEach(x => x.fire_k = t);
        fire.ForEach(x => { if(!x.isPlaying) x.Play(); });
        smoke.ForEach(x => { if(!x.isPlaying) x.Play(); });
        // Below zero the burn ends: the fire systems stop, but smoke is left playing.
        if(t < 0){
            play = false;
            fire.ForEach(x => { if(x.isPlaying) x.Stop(); });
        }
    }
    public void Play(float _duration = 10f){
        starttime = Time.realtimeSinceStartup;
        duration = _duration;
        play = true;
    }
}
