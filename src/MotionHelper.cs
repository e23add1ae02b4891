/*
 * Produces per-frame motion closures for a Transform. ParabolicMove fits y = a·x² + b·x + c
 * through the start, a raised midpoint and the target. Its closure steps x at constant speed and
 * reads y from the curve, with an optional pause partway. LineMove's closure moves at a constant
 * velocity. Each closure takes the frame's delta time, keeps its own elapsed time and returns true
 * once the motion has finished.
 */
using UnityEngine;

public static class MotionHelper {

    public static System.Func<float, bool> ParabolicMove(this Transform trans, Vector3 targetPos, ParabolaMotionArgs motion) {

        ParabolaInfo pInfo = new ParabolaInfo();
        // Equal start and target x would give all three fit points one x and zero the (a0 - a1)
        // denominator, so the target is nudged 0.01 left or right at random.
        if (Mathf.Approximately(targetPos.x, trans.position.x)) {
            targetPos.x += UnityEngine.Random.Range(0, 2) == 0 ? 0.01f : -0.01f;
        }
        Vector2 p0 = new Vector2(trans.position.x, trans.position.y);
        Vector2 p2 = new Vector2(targetPos.x, targetPos.y);
        float height = motion.height;
        float height2 = p0.y + height;
        Vector3 p1 = new Vector3(p0.x + (p2.x - p0.x) / 2, height2, targetPos.y);
        pInfo.vx = (p2.x - p0.x) / motion.duration;
        var a0 = Mathf.Pow(p0.x, 2);
        var a1 = Mathf.Pow(p1.x, 2);
        var a2 = Mathf.Pow(p2.x, 2);
        Vector2 d1 = p0 - p2;
        Vector2 d2 = p0 - (Vector2)p1;
        // Solves the two difference equations for b first, then a and c; e.g. start (0,0), target
        // (2,0) and height 1 give the point (1,1), b = 2, a = -1, c = 0.
        pInfo.b = (d1.y * (a0 - a1) - d2.y * (a0 - a2)) / (d1.x * (a0 - a1) - d2.x * (a0 - a2));
        pInfo.a = (d2.y - pInfo.b * d2.x) / (a0 - a1);
        pInfo.c = p0.y - pInfo.a * a0 - pInfo.b * p0.x;

        float time = 0;
        bool succ = false;
        bool waiting = false;
        float waitTime = motion.beginToWaitTime + motion.waitDuration;
        // The pause is added to the total so moving time still equals duration, which matches vx;
        // e.g. duration 1, beginToWaitTime 0.4 and waitDuration 0.5 move until 0.4, hold until 0.9
        // and snap to the target after 1.5.
        float totalTime = motion.duration + motion.waitDuration;
        return (dt) => {
            if (!waiting) {
                p1 = trans.position;
                p1.x += pInfo.vx * dt;
                p1.y = pInfo.a * p1.x * p1.x + pInfo.b * p1.x + pInfo.c;
            }
            succ = false;
            time += dt;
            if (time > totalTime) {
                p1 = new Vector3(p2.x, p2.y, trans.position.z);
                succ = true;
            } else if (time > waitTime) {
                waiting = false;
            } else if (time > motion.beginToWaitTime) {
                waiting = true;
            }
            if (!waiting) {
                trans.position = p1;
            }
            return succ;
        };
    }

    public static System.Func<float, bool> LineMove(Transform trans, Vector3 targetPos, float time) {
        Vector3 delta = (targetPos-trans.position)/time;
        return (dt) => {
            if (time < 0) {
                return true;
            }
            var p1 = trans.position + delta * dt;
            trans.position = p1;
            time -= dt;
            return time < 0;
        };
    }

    struct ParabolaInfo {
        public float a;
        public float b;
        public float c;
        public float vx;
    }
}
