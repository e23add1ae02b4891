/*
 * Moves an orthographic camera toward a target each frame while keeping the view inside a
 * rectangle, and adds a sine-wave screen shake and an animated zoom on top. Init stores the
 * camera, the bounds and the target, then snaps the camera onto the clamped target position. Until
 * Init supplies a target, Update does nothing past the shake-delay and zoom steps. Each frame
 * Update removes the previous shake offset, eases toward the clamped target by moveSpeed, and adds
 * the new offset. AdjustCamera swaps the followed target and fires a callback on arrival.
 * StartFocus changes orthographic size and mirrors it to the child FGUI camera.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UniRx;

public class CameraFollow : MonoBehaviour
{
    public float moveSpeed = 1.0f;
    public float lookAheadPos = 2.0f;
    public float verticalOffset = 1.0f;
    public float focusOffset = 0.06f;
    public SpriteRenderer flashRen;
    public float _cameraSize;
    private float initmoveSpeed;
    float m_ShakeValueX, m_ShakeValueY, m_MaxShakeValueY, m_MaxShakeValueX, m_ShakeTime, m_ShakeInterval, m_MaxShakeTime, m_shakeDelay = 0;
    Transform m_Trans, m_initTarget;
    Camera m_Camera;
    Transform m_target;
    public float CameraX { get { return m_cameraX; } }
    public float CameraY { get { return m_cameraY; } }
    public Transform Trans { get { return m_Trans; } }
    float m_OffestZ;
    Vector2 m_Min, m_Max;

    bool m_canShake = false;
    //震屏使用相关
    float m_RotateValue, m_MaxRotateValue, m_RotateTime, m_RotateInterval, m_MaxRotateTime;
    //聚焦使用相关
    float m_FocusEnterSpeed;  //进入聚焦速度
    float m_TargetFocusSize;  //聚焦目标值
    bool m_IsFocusing;        //正在聚焦

    bool m_IsReleaseFollow; //是否解除跟随

    Vector3 m_Position;
    private float m_cameraX;
    private float m_cameraY;
    private bool m_canFollow = false;
    private Action _onFocusComplete;
    CameraFocus.CameraFocusType FocusType;
    Camera FguiCamera;
    private void Awake()
    {
        var t_cameraContent = this.GetComponent<Camera>();
        // Scales the flash sprite to the view size: width aspect * size * 2, height size * 2. For
        // example, size 5 at 16:9 gives about 17.8 by 10.
        Vector3 t_sacle = new Vector3(t_cameraContent.aspect * t_cameraContent.orthographicSize * 2, t_cameraContent.orthographicSize * 2, 1);
        flashRen.transform.localScale = t_sacle;

        initmoveSpeed = moveSpeed;
    }

    void Start()
    {
        if (MonoSingleton<GameManager>.Instance.isDebug)
        {
            gameObject.AddComponent<ShowFPSOnGUI>();
            SRDebug.Init();
        }
    }

    public void Init(Transform target, Camera camera, Vector2 min, Vector2 max)
    {
        m_initTarget = target;
        m_Trans = transform;
        m_Camera = camera;
        // The starting orthographic size is recorded here.
        _cameraSize = m_Camera.orthographicSize;
        FguiCamera = UnGfx.GetComponentInChildren<Camera>(m_Camera.transform, "FguiCamera");
        m_target = target;
        SetFollowArea(min, max);

        // The camera's own Z is kept so that AdjustPos never pulls it onto the target's depth.
        m_OffestZ = m_Trans.localPosition.z;
        // On Init the camera jumps straight to the target instead of easing toward it.
        m_Trans.localPosition = AdjustPos(m_target.transform.localPosition);
        m_canFollow = true;
        m_canShake = true;
    }
    /// <summary>
    /// 设置摄像机可移动范围
    /// </summary>
    public void SetFollowArea(Vector2 min, Vector2 max)
    {
        m_Min = min;
        m_Max = max;
    }

    /// <summary>
    /// 开始震屏
    /// </summary>
    public void StartShake(float interval, float count, float valueX, float valueY, float delay = 0)
    {
        m_ShakeValueX = 0;
        m_ShakeValueY = 0;
        m_MaxShakeValueX = valueX;
        m_MaxShakeValueY = valueY;
        m_ShakeTime = 0;
        m_ShakeInterval = interval;
        // The shake lasts count full sine periods. For example, interval 0.1 and count 5 give 0.5
        // s.
        m_MaxShakeTime = interval * count;
        m_shakeDelay = delay;
        // A positive delay pauses shaking; Update turns it back on once the delay has counted
        // down.
        if (m_shakeDelay > 0)
        {
            m_canShake = false;
        }
    }

    public void SetFollowStatus(bool _active)
    {
        m_canFollow = _active;
    }
    /// <summary>
    /// 开始进入聚焦
    /// </summary>
    /// <param name="enterSpeed">进入聚焦速度越大越快</param>
    /// <param name="cameraSize">目标焦距</param>
    public void StartFocus(float enterSpeed, float cameraSize, Action cb)
    {
        m_FocusEnterSpeed = enterSpeed;
        m_TargetFocusSize = cameraSize;
        m_IsFocusing = true;
        FocuscAllBack = cb;
    }
    public void FguiSync()
    {
        // The size is copied only when the two cameras differ.
        if (m_Camera.orthographicSize!= FguiCamera.orthographicSize)
        {
            FguiCamera.orthographicSize = m_Camera.orthographicSize;
        }
    }
    void UpdateCameraFocus()
    {
        // MathTool.toLine is passed deltaTime * m_FocusEnterSpeed as its step. Both cameras
        // receive the same value, so the UI camera zooms in step.
        var val =MathTool.toLine(m_Camera.orthographicSize, m_TargetFocusSize, Time.deltaTime * m_FocusEnterSpeed);
        m_Camera.orthographicSize = val;
        FguiCamera.orthographicSize = val;

        // Focusing ends within 0.01 of the target size. Clearing m_IsFocusing means the callback
        // runs once per StartFocus.
        if (Mathf.Abs(m_TargetFocusSize - m_Camera.orthographicSize) < 0.01f)
        {
            m_IsFocusing = false;
            if (FocuscAllBack != null)
                FocuscAllBack();
        }
    }

    public void AdjustCamera(CameraFocus.CameraFocusType type, GameObject target = null, float _moveSpeed = 0.2f, Action cb = null)
    {
        // From returns to the target given to Init. Any other type follows the given object, and a
        // null object keeps the current target.
        if (type == CameraFocus.CameraFocusType.From)
        {
            m_target = m_initTarget;
        }
        else
        {
            if (target != null)
                m_target = target.transform;
        }
        // moveSpeed is the fraction of the remaining gap closed each frame. For example, 0.2
        // covers 20% of it per Update. The new value stays in force after arrival.
        moveSpeed = _moveSpeed;
        isSee = true;
        _onFocusComplete = cb;
    }

    Vector3 AdjustPos(Vector3 pos)
    {
        // Clamps by half-extents: half width is aspect * size, half height is size. For example,
        // size 5, aspect 2, min.x 0 and max.x 40 keep x within [10, 30]. CameraX and CameraY
        // expose these values.
        m_cameraX = m_Camera.aspect * m_Camera.orthographicSize;
        m_cameraY = m_Camera.orthographicSize;
        pos.x = Mathf.Clamp(pos.x, m_Min.x + m_cameraX, m_Max.x - m_cameraX);
        pos.y = Mathf.Clamp(pos.y, m_Min.y + m_cameraY, m_Max.y - m_cameraY);

        pos.z = m_OffestZ;
        return pos;
    }
    private bool isSee = false;
    UniRx.CompositeDisposable m_disposable;
    System.Action FocuscAllBack;
    void Update()
    {
        if (m_shakeDelay > 0)
        {
            m_shakeDelay -= Time.deltaTime;
            if (m_shakeDelay <= 0)
            {
                m_shakeDelay = 0;
                m_canShake = true;
            }
        }
        if (m_IsFocusing)
            UpdateCameraFocus();

        // With no target, or with follow released, the camera holds its position and no shake is
        // applied.
        if (m_target == null || m_IsReleaseFollow)
            return;

        if (isSee)
        {
            // Arrival is checked against the target's raw position here, and again below against
            // the clamped follow position. The clamped position is where the camera actually ends
            // up when the target is near an edge of the area.
            if (MathTool.toPosLTDic(MathTool.toVector2(this.transform.position), (Vector2)m_target.position, 0.1f))
            {
                isSee = false;
                if (_onFocusComplete != null)
                    _onFocusComplete();
            }
        }

        // Subtracting last frame's shake offset lets following work from the unshaken position;
        // the fresh offset is added after the move.
        Vector3 orginPos = transform.position;
        if (m_canShake)
        {
            orginPos.y -= m_ShakeValueY;
            orginPos.x -= m_ShakeValueX;
        }
        Vector3 cameraPos = orginPos;
        if (m_canFollow)
        {
            Vector3 playerPos = m_target.position;
            playerPos.y += verticalOffset;
            playerPos = AdjustPos(playerPos);
            if (isSee)
            {
                if (MathTool.toPosLTDic(MathTool.toVector2(cameraPos), (Vector2)playerPos, 0.1f))
                {
                    isSee = false;
                    if (_onFocusComplete != null)
                        _onFocusComplete();
                }
            }
            // For example, with a gap of 10 units, the default moveSpeed 1 lands on the target in
            // one frame, while 0.2 closes 2 units.
            var deltaPos = playerPos - orginPos;
            cameraPos = orginPos + deltaPos * moveSpeed;
        }
        if (m_canShake)
        {
            UpdateShake();
            cameraPos.y += m_ShakeValueY;
            cameraPos.x += m_ShakeValueX;
        }

        transform.position = cameraPos;
        FguiSync();
    }
    void UpdateShake()
    {
        // When no shake amplitude is set, the offsets are left as they are.
        if (m_MaxShakeValueY == 0 && m_MaxShakeValueX == 0)
            return;
        //震屏时间到了 并且值也为0 停止震屏
        if (m_ShakeTime >= m_MaxShakeTime)
        {
            // Zeroing everything makes the next frame add no offset, and the first return above
            // takes over from then on.
            m_MaxShakeValueY = m_MaxShakeValueX = m_ShakeValueY = m_ShakeValueX = 0;
            return;
        }
        // Both axes share one phase: offset = max * sin(2π t / interval). For example, interval
        // 0.2 and t 0.05 is a quarter period and gives the full max value.
        m_ShakeValueX = m_MaxShakeValueX * Mathf.Sin(Mathf.PI * 2 * (m_ShakeTime / m_ShakeInterval));
        m_ShakeValueY = m_MaxShakeValueY * Mathf.Sin(Mathf.PI * 2 * (m_ShakeTime / m_ShakeInterval));
        //累计时间

        m_ShakeTime += Time.deltaTime;
    }
}
