/*
 * Guide action that needs six '|' fields: a node name searched under the scene, then five numbers.
 * The second and third fields start the camera focus, and the camera then moves toward the found
 * node over 0.2. When that move completes, OnComplete moves the camera back and finishes the step,
 * so the action stays unfinished until the camera reaches the node.
 */
namespace GuideSpace
{
    /// <summary>
    /// 摄像机移到看着某个对象数秒
    /// </summary>
    class CameraFocusExecute : Execute
    {
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "摄像机移到看着某个对象数秒", m_parameter);
            string[] arr=StringTool.toSplit(m_parameter, '|');

            float v = StringTool.toFloat(arr[1]);
            float f = StringTool.toFloat(arr[2]);
            float a = StringTool.toFloat(arr[3]);
            float b = StringTool.toFloat(arr[4]);
            float c= StringTool.toFloat(arr[5]);

            UnityEngine.Transform go = UnGfx.FindNode(GameUtils.Scene.gameObject, arr[0]);

            // StartFocus receives only the first two numbers, and they must be set before the move
            // below starts.
            GameUtils.Scene.camFollow.StartFocus(v, f, null);

            // The step finishes only through this callback, not in Start.
            GameUtils.Scene.camFollow.AdjustCamera(CameraFocus.CameraFocusType.To, go.gameObject, 0.2f, OnComplete);
        }

        /// <summary>
        /// Returns the camera with a From move that has no callback, then calls Over once.
        /// </summary>
        void OnComplete(){
            debug.log(isdebug, m_steps.m_id, "摄像机结束", m_parameter);
            GameUtils.Scene.camFollow.AdjustCamera(CameraFocus.CameraFocusType.From, null, 0.2f);
            this.Over();
        }
    }
}
