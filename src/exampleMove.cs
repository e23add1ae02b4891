/*
 * Moves eff along the points computed by Example, from the last point to the first. Start on a
 * non-helper instance (isjiaz false) adds a helper exampleMove to endpos, or to the hero when
 * endpos is unset. It hands the helper the path object and its own transform as eff, then removes
 * itself. The helper's init scales and aims the path and steps back from the last index. After a
 * delay of times seconds, Update moves eff toward each point at that point's speed and destroys
 * the component after the first point.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class exampleMove : MonoBehaviour {
    public Transform strpos;
    public Transform endpos;
    public example Example;
    public Transform eff;

    int posId;
    List<Vector3> posList;
    float[] speedArr;

    Vector3 cuepos;
    float curspeed;

    float time;
    bool Booltime = true;
    public bool isjiaz;
    public bool isOver = true;
    public bool isdebug = true;
    public float times = 0.1f;
    void Awake() {
    }

    [ContextMenu("Start")]
    void Start() {
        if (!isjiaz) {
            if (!endpos)
            {
                endpos = GameUtils.Hero.transform;
            }
            // The helper's endpos is its own transform, and its eff is this object, so this object
            // is the one that travels.
            exampleMove jiz = endpos.gameObject.AddComponent<exampleMove>();
            jiz.isjiaz = true;
            jiz.strpos = transform;
            jiz.endpos = jiz.transform;
            Example.transform.parent = jiz.transform;
            jiz.Example = Example;
            jiz.eff = transform;
            jiz.times = times;
            jiz.init();
            DestroyImmediate(this);
        }
    }

    public void init()
    {
        // When Example is not already a child here, a copy is instantiated and used, leaving the
        // original untouched.
        if(Example.transform.parent != transform) {
            var temp = Instantiate(Example.transform, transform);
            Example = temp.GetComponent<example>();
        }
        Example.transform.parent = transform;
        Example.transform.localPosition = Vector3.zero;
        Example.transform.LookAt(endpos);
        float distance = Vector3.Distance(strpos.position, endpos.position);
        // The path scales with distance. For example, 30 units between start and end gives a scale
        // of 3.
        distance = distance / 10;
        Example.transform.localScale = Vector3.one * distance;
        Example.Calculate();

        posList = Example.Vector3list;

        posId = posList.Count - 1;
        speedArr = Example.speeds;
        Reset();


    }
    void Over()
    {
        Destroy(this);
    }
    /// <summary>
    /// Snaps eff to the current point, then targets the next lower index. After index 0 it wraps to
    /// the end and calls Over. Destroy is deferred to the end of the frame, so the remaining lines
    /// still run. A speed index that is out of range falls back to entry 1.
    /// </summary>
    void Reset()
    {
        eff.position = posList[posId];
        posId--;
        if (posId < 0)
        {
            isOver = true;
            posId = posList.Count - 1;
            Over();
        }
        cuepos = posList[posId];
        int index = posId;
        if(index >= speedArr.Length || index<0)
        {
            index = 1;
        }
        curspeed = speedArr[index];
    }
    void Update() {
        // Waits times seconds of scaled time before clearing isOver to start moving.
        if (Booltime) {
            if (time > times)
            {
                Booltime = false;
                isOver = false;
            }
            else {
                time += Time.deltaTime;
            }
        }
        if (!isOver)
        {
            Vector3 dis = cuepos - eff.position;
            Vector3 v3 = dis.normalized * curspeed * Time.deltaTime;

            // eff moves a step while the remaining distance exceeds this frame's step; otherwise
            // Reset snaps it onto the point, so it never overshoots.
            if (dis.sqrMagnitude > v3.sqrMagnitude)
            {
                eff.position += v3;
            }
            else
            {

                Reset();
            }
        }
    }
}
