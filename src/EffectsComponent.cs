/*
 * Keeps a particle effect hidden until play is called, then shows and plays it and schedules a
 * Timer callback that hides the GameObject once the particle system's duration has passed.
 */
using UnityEngine;

public class EffectsComponent : MonoBehaviour {
    ParticleSystem eff;

    float tiems=1;
    Timer.TimerProc proc;
    public void Awake() {
        eff = transform.GetComponent<ParticleSystem>();
        tiems = eff.duration;
        gameObject.SetActive(false);
    }

    public void play() {
        
        gameObject.SetActive(true);
        eff.Play();

        Timer.Instance.Remove(proc);
        proc= Timer.Instance.Add(tiems,1,()=> {
             // The Unity object check skips hiding if the GameObject was destroyed before the
             // timer fired.
             if (gameObject) {
                   gameObject.SetActive(false);
              }
        });
    }
}
