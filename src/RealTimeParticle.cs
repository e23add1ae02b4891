/*
 * Advances its ParticleSystem manually each frame using unscaled delta time, so it keeps animating
 * while Time.timeScale is 0 or slowed.
 */
using UnityEngine;

public class RealTimeParticle : MonoBehaviour
{
    private ParticleSystem m_particle;

    private void Awake()
    {
        m_particle = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        if (m_particle == null)
        {
            return;
        }
        m_particle.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
