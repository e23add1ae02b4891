/*
 * Sets up a tower map's camera. It points the main camera's follow script at the hero, bounds it
 * by the navigation area's box collider, and after a short timer starts music for MapName.
 */
using UnityEngine;
using CSV;
using UnityEngine.SceneManagement;

public class TowerScene : MonoBehaviour
{
    [HideInInspector]
    public CameraFollow camFollow;

    protected GameObject camAttachment;

    public Transform m_DoorTra;

    public float camViewSize = 4.8f; //相机距离

    [HideInInspector]
    public string MapName { get; private set; }

    public void SetCameraFollow()
    {
        Camera cam = Camera.main;
        camFollow = cam.GetComponent<CameraFollow>();

        var collider = PolyNav2D.current.GetComponent<BoxCollider2D>();
        // Folds the collider object's position into its offset and moves the object to the origin,
        // so the offset becomes the world centre. Example: offset (1,0) on an object at (4,2)
        // becomes (5,2), with the object at (0,0). The bounds are then centre ± size/2.
        collider.offset += (Vector2)collider.transform.position;
        collider.transform.position = Vector2.zero;
        var bottomLeft = (Vector3)collider.offset - (Vector3)collider.size / 2;
        cam.orthographicSize = camViewSize;
        camFollow.Init(GameUtils.Hero.transform, cam, bottomLeft, bottomLeft + (Vector3)collider.size);
        camFollow.lookAheadPos = 0;
        var fsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
        if (fsm != null)
        {
            fsm.Fsm.GetFsmGameObject("cameraFollow").Value = cam.gameObject;
        }
        if (camAttachment != null)
        {
            var atg = GameObject.Instantiate(camAttachment, Camera.main.transform);
            atg.name = camAttachment.name;
        }

        // Uses a fixed track whenever the audio table has no entry keyed by MapName.
        Timer.Instance.Add(.1f, 1, () =>
        {
            string path = "zhandoubeijing";
            if (Audio.Instance().Datadic.ContainsKey(MapName))
                path = Audio.getline(MapName).audio;
            GameUtils.PlayMusic(path, false);
        });
    }

}
