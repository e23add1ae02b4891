using UnityEngine;

/// <summary>
/// Sends OnSpriteClick when a left click outside battle hits a 2D collider whose tag contains
/// "Pet".
/// </summary>
public class RaycastSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!GameUtils.InBattle)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A zero direction makes this a point check at the cursor's world position, using
                // Camera.main.
                RaycastHit2D hit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                if (hit2D.collider != null)
                {
                    if (hit2D.collider.gameObject.tag.Contains("Pet"))
                    {
                        vp_GlobalEvent.Send("OnSpriteClick");
                    }
                }
            }
        }
    }
}
