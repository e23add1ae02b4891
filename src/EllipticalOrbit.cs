/*
 * Moves a target transform (obj, or this one when obj is null) around an ellipse every frame. Each
 * frame the angle grows by deltaTime times speed, and the position is (xRadius·sin, yRadius·cos,
 * zRadius·cos) of that angle. As the target nears either x extreme, it swaps the particle sorting
 * layer between UpDownLayers entries 0 and 1. The per-frame subscription is bound to the target's
 * lifetime.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class EllipticalOrbit : MonoBehaviour {
    public Transform obj;
    [Serializable]
    public struct SortingLayerSet {
        public string LayerName;
        public int LayerOrder;
    }
    [SerializeField]
    public SortingLayerSet[] UpDownLayers;

    private float m_angle;
    private float z;
    private float x;
    private float y;

    //圆环的大小
    public float yRadius = 2;
    public float xRadius = 0.5f;
    public float zRadius;
    public float speed = 1;

    private Vector3 m__pos;
    private bool m_justSet = false;

    void Start() {
        m_angle = 0;
        var trans = obj == null ? transform : obj;
        m_justSet = false;
        // Angle 0 gives the starting point (0, yRadius, zRadius).
        trans.localPosition = new Vector3(xRadius * Mathf.Sin(0),
                                          yRadius * Mathf.Cos(0),
                                          zRadius * Mathf.Cos(0));

        // The target starts on layer entry 1. That needs at least two entries; with fewer, the
        // layer is left unchanged.
        if (UpDownLayers.Length > 1)
        {
            GameUtils.ParticleSystemSetLayer(trans, UpDownLayers[1].LayerName
                                             , UpDownLayers[1].LayerOrder);
        }

        // AddTo(trans) disposes this subscription when the target's GameObject is destroyed, so
        // the orbit stops with it.
        trans.UpdateAsObservable().Subscribe(_ => {
            // m_angle is never wrapped, because Sin and Cos are periodic. With speed 1, one full
            // loop takes 2π ≈ 6.28 seconds.
            m_angle += Time.deltaTime * speed;
            y = yRadius * Mathf.Cos(m_angle);
            x = xRadius * Mathf.Sin(m_angle);
            // Within 0.5 (or half of xRadius, if smaller) of x = +xRadius the effect switches to
            // layer entry 0, and within the same distance of x = -xRadius to entry 1. m_justSet
            // makes each switch fire once and is cleared only when x is outside both bands.
            float band = Mathf.Min(0.5f, Mathf.Abs(xRadius) * 0.5f);
            // Worked example: with xRadius 0.5 the band is 0.25, so entry 0 is applied once x
            // rises above 0.25, which happens when sin(angle) exceeds 0.5.
            if (Mathf.Abs(x - xRadius) < band)
            {
                if (!m_justSet)
                {
                    if (UpDownLayers.Length > 0)
                    {
                        GameUtils.ParticleSystemSetLayer(trans,UpDownLayers[0].LayerName
                                                         , UpDownLayers[0].LayerOrder);
                    }
                    m_justSet = true;
                }
            }
            else if(Mathf.Abs(x + xRadius)<band)
            {
                if (!m_justSet)
                {
                    if (UpDownLayers.Length > 1)
                    {
                        GameUtils.ParticleSystemSetLayer(trans,UpDownLayers[1].LayerName
                                                         ,UpDownLayers[1].LayerOrder);
                    }
                    m_justSet = true;
                }
            }
            else
            {
                if (m_justSet)
                {
                    m_justSet = false;
                }
            }
            // z follows cos like y, so a non-zero zRadius tilts the ellipse in depth.
            z = zRadius * Mathf.Cos(m_angle);
            m__pos.x = x;
            m__pos.y = y;
            m__pos.z = z;
            // The position is local, so the orbit is centred on the parent's origin.
            trans.localPosition = m__pos;
        }).AddTo(trans);



    }

}
