/*
 * Fills each used FsmVector3 in point with a random position inside the owner's Collider2D bounds
 * at z = 0, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction")]
public class GetRandomPointInCollider : FsmStateAction
{

    [RequiredField]
    [CheckForComponent(typeof(Collider2D))]
    public FsmOwnerDefault gameObject;

    public FsmVector3[] point;


    public override void OnEnter()
    {
        GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

        var col = go.GetComponent<Collider2D>();
        if (col == null)
        {

            Finish(); return;
        }

        if (point.Length > 0)
        {
            Vector3 center = col.bounds.center;
            Vector3 extents = col.bounds.extents;
            for (int i = 0; i < point.Length; i++)
            {
                // Entries marked None are skipped and keep their current values.
                if (!point[i].IsNone)
                {

                    // Sampling spans half the extent on each side, the central half of the box:
                    // for center x 10 and extent x 4, x falls between 9 and 11.
                    float x = UnityEngine.Random.Range(center.x - extents.x / 2, center.x + extents.x / 2);
                    float y = UnityEngine.Random.Range(center.y - extents.y / 2, center.y + extents.y / 2);
                    point[i].Value = new Vector3(x, y, 0);
                }
            }
        }

        Finish();
    }





}
