using UnityEngine;

/// <summary>
/// 缩放挂载对象下的粒子特效 (引导手指特效)。
/// The scale is applied to this object's localScale, relative to the scale it had at the first
/// call, so calling again with the same value changes nothing.
/// </summary>
public class ParticlesSize : MonoBehaviour
{
    private bool m_hasOrigin;
    private Vector3 m_originScale;

    public void ScaleParticleSystem(float _scale)
    {
        if (!m_hasOrigin)
        {
            m_originScale = transform.localScale;
            m_hasOrigin = true;
        }
        transform.localScale = m_originScale * _scale;
    }
}
