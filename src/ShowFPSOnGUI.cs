/*
 * Draws a red on-screen FPS readout next to EffectsMgr's average value, both rounded to two
 * decimals.
 */
using System;
using UnityEngine;

public class ShowFPSOnGUI : MonoBehaviour
{

    private float timePassed;
    private int m_FrameCount = 0;
    private float m_FPS = 0;
    public float fpsMeasuringDelta = 1.0f;

    // 定义UI显示区域
    private Rect rect = new Rect(140, 50, 200, 200);
    private GUIStyle bb = new GUIStyle();

	private void Start ()
	{
	    timePassed = 0;
        bb.normal.background = null;    //设置背景填充  
        bb.normal.textColor = Color.red;   //设置字体颜色  
        bb.fontSize = 20;
	}

	private void Update ()
	{
        m_FrameCount = m_FrameCount + 1;
        timePassed = timePassed + Time.deltaTime;
        // Frames and time accumulate until the window passes fpsMeasuringDelta; for example, 61
        // frames over 1.02 s gives about 59.8, and then both counters restart.
        if ( timePassed > fpsMeasuringDelta )
        {
            m_FPS = (float)(m_FrameCount / timePassed);
            timePassed = 0;
            m_FrameCount = 0;
        }
    }

    private void OnGUI()
    {
        GUI.Label(rect, string.Format("FPS:{0} :{1} ", Math.Round(m_FPS, 2), Math.Round(EffectsMgr.ins.average, 2)), bb);
    }
}
