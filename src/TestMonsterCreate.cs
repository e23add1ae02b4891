/*
 * Spawns monster waves around pos: every time seconds, until maxNum waves are used, each Info
 * entry spawns num monsters at random offsets, moved onto the navigation area when needed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestMonsterCreate : MonoBehaviour {

    public int maxNum;

    public Transform pos;

    public float time;

    public List<Info> monster;

    [System.Serializable]
    public class Info{
        public string name;
        public int id;
        public int num;
    }

    private float utime = 0;

    private void Update()
    {
        utime += Time.deltaTime;
        // The timer resets to 0 on each wave, dropping any excess time; maxNum counts the waves
        // left.
        if(utime >= time && maxNum > 0)
        {
            maxNum--;
            utime = 0;
            //создаём монстра
            for (int i = 0; i < monster.Count; i++ )
            {
                for (int j = 0; j < monster[i].num; j++)
                {
                    Vector3 start = new Vector3();
                    // Integer Random.Range excludes its upper bound, giving whole-unit offsets
                    // from -5 to 4.
                    start.x = pos.position.x + Random.Range(-5, 5);
                    start.y = pos.position.y + Random.Range(-5, 5);
                    var nav = PolyNav2D.current;
                    var isValid = false;
                    if (nav != null)
                    {
                        isValid = nav.PointIsValid(start);
                    }
                    // Points off the PolyNav2D area move to its nearest edge point; with no
                    // PolyNav2D, the random point is kept.
                    if (!isValid && nav)
                    {
                        start = nav.GetCloserEdgePoint(start);
                    }
                    DoSpawn(monster[i].name, monster[i].id, start);
                }
            }
        }
    }
    void DoSpawn(string name, int id, Vector3 pos)
    {
        GameObject g = ObjLoadManager.LoadObj(name, Vector3.zero, GameUtils.Scene.transform, "monsters", PoolType.Null) as GameObject;
        if (g != null) {
            g.GetComponent<Monster>().Init(id, false);
            // Loaded at the origin, then moved to the spawn point after Init.
            g.transform.position = pos;
        }
    }

}
