/*
 * Drives an on-screen joystick from FairyGUI touches and feeds the result into the cross-platform
 * Horizontal and Vertical virtual axes. Init must follow ConstructFromXML because it reads the
 * child objects; it hooks the touch events, stores the knob and background rest positions and
 * registers the axes. A touch with y greater than 130 in root coordinates starts control. Moves
 * then place the knob within m_radius of the center and publish the unit direction, and release
 * zeroes the axes and restores the rest positions. With isFlexible the joystick recentres on the
 * touch point; otherwise it stays at its rest position.
 */
using UnityEngine;
using FairyGUI;
using UnityStandardAssets.CrossPlatformInput;


/// <summary>
/// 遥感摇杆
/// </summary>
public class Joystick : FairyGUI.GComponent
{
    private Vector2 m_center;
    private Vector2 m_origin;

    private Vector2 m_centerPos;
    private Vector2 m_BgPos;

    /// <summary>
    /// Maximum knob distance from the center, in root-local units.
    /// </summary>
    private float m_radius = 90;

    private GObject m_centerObj;
    private GObject m_bg;

    /// <summary>
    /// Static, so the mode applies to every joystick instance.
    /// </summary>
    public static bool isFlexible = false;

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        m_centerObj = GetChild("center");
        m_bg = GetChild("bg");
    }

    public void Init()
    {
        this.onTouchBegin.Add(touchBeginHandler);
        this.onTouchMove.Add(touchMoveHandler);
        this.onTouchEnd.Add(touchEndHandler);
        m_centerPos = m_centerObj.position;
        m_BgPos = m_bg.position;
        CreateVirtualAxes();
    }

    private bool isshow;

    private void touchBeginHandler(EventContext _event)
    {
        m_origin = GRoot.inst.GlobalToLocal(_event.inputEvent.position);
        // Only touches with y above 130 in GRoot coordinates activate the stick; isshow then gates
        // move and end handling.
        isshow = m_origin.y > 130;
        if (isshow)
        {
            if (isFlexible)
            {
                m_center = m_origin;
                m_centerObj.position = m_origin;
                m_bg.position = m_origin;
            }
            else
            {
                // In fixed mode both center and origin are the stored rest position, so the knob
                // offset is measured from there.
                m_center = m_centerPos;
                m_origin = m_centerPos;
            }

            // Captures the touch so move and end events keep arriving even after the finger leaves
            // this component.
            _event.CaptureTouch();
            UpdateJoysitck(m_origin);
        }
    }

    private void touchMoveHandler(EventContext _event)
    {
        Vector3 pos = GRoot.inst.GlobalToLocal(_event.inputEvent.position);
        if (isshow)
        {
            UpdateJoysitck(pos);
		}
    }

    private void touchEndHandler(EventContext _event)
    {
        if (isshow)
        {
            // Release zeroes both axes before the knob and background snap back.
            UpdateVirtualAxes(Vector2.zero);
            m_centerObj.position = m_centerPos;
            m_bg.position = m_BgPos;
        }
    }


    private CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis; // Reference to the joystick in the cross platform input
    private CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis; // Reference to the joystick in the cross platform input

    private void CreateVirtualAxes()
    {
        // set axes to use
        m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis("Horizontal");
        m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis("Vertical");
    
        // create new axes based on axes to use
        if(CrossPlatformInputManager.AxisExists("Horizontal")) {
            CrossPlatformInputManager.UnRegisterVirtualAxis("Horizontal");
        }
        if(CrossPlatformInputManager.AxisExists("Vertical")) {
            CrossPlatformInputManager.UnRegisterVirtualAxis("Vertical");
        }
        CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
    }

    //方向偏移量
    public Vector2 m_Axes = new Vector2(0,0);

    void UpdateJoysitck(Vector2 localPos)
    {
        Vector2 forward = (localPos - m_center);
        float distance = Vector2.Distance(localPos, m_center);//摇杆原本位置到当前位置
        // Clamps to the radius as m_center + forward * radius / distance. Example: center (0,0),
        // touch (180,0) and radius 90 give distance 180 and a knob at (90,0); a touch at (30,40)
        // is within range and is used as is.
        Vector2 centerlocalPos = (distance > m_radius) ? m_center - m_radius/distance * (-forward) : localPos;
        // The knob offset is applied relative to m_origin; both modes set m_origin equal to
        // m_center, so the knob lands on the clamped point.
        m_centerObj.x = m_origin.x + centerlocalPos.x - m_center.x;
        m_centerObj.y = m_origin.y + centerlocalPos.y - m_center.y;
        // Only direction is published: the vector is normalized, so a partial drag still gives
        // length 1. Y is negated because screen y grows downward, so an upward drag gives a
        // positive Vertical value.
        Vector2 temp = forward.normalized;
        temp.y *= -1;
        UpdateVirtualAxes(temp);//计算偏移方向
    }

    private void UpdateVirtualAxes(Vector2 value)
    {
        // m_Axes mirrors the last value sent to the virtual axes.
        m_Axes = value;
        m_HorizontalVirtualAxis.Update(value.x);
        m_VerticalVirtualAxis.Update(value.y);
    }
}
