/*
 * Searches for a target near the owner inside a rectangle that reaches Scope.x horizontally and
 * Scope.y vertically from the owner. PLAYER checks the hero, MONSTER and FRIENDLYARMY take the
 * nearest living monster of that camp, and NONE never matches. On a match, over writes SetTarget,
 * sends endEvent and finishes. Find runs once on entry and, while UpdateFindTime is positive,
 * reschedules itself through the shared Timer until a match or state exit sets isExit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class BattleFindTarget : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public CampType campType;
        public FsmVector2 Scope;
        public FsmGameObject SetTarget;
        public FsmEvent endEvent;//寻找到了发送 修改SetTarget的数值

        private GameObject go;
        private Vector2 m_scope;
        private Timer.TimerProc proc;
		private bool isExit; 
		public float UpdateFindTime = 0.3f;
        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(gameObject);
            // A missing owner only finishes, without searching.
            if (go == null) { Finish(); return; }
            // The scope is read once on entry, so changes made during the search have no effect.
            m_scope = Scope.Value;
			isExit = false;
            Find();
        }

        public override void OnExit()
        {
            base.OnExit();
			// Setting isExit makes any Find already scheduled return at once, and the pending
			// timer entry is removed as well.
			isExit = true;
            Timer.Instance.Remove(proc);
        }

        private void over(GameObject tag)
        {
            SetTarget.Value = (tag);
            if (endEvent != null)
            {
                Fsm.Event(endEvent);
            }
			// Marks the search as ended before removing the timer, so a callback that still fires
			// does nothing.
			isExit = true;
			Timer.Instance.Remove(proc);
            Finish();
        }

        private void Find()
        {
			if (isExit)
			{
				return;
			}
			// Each call schedules one repeat before searching, which keeps the polling chain going
			// until a match. With UpdateFindTime at 0 or below the search runs once, and without a
			// match the action stays active without finishing.
			if (UpdateFindTime > 0)
			{
				proc = Timer.Instance.Add(UpdateFindTime, 1, () => {
					Find();
				});
			}
			switch (campType)
            {
                case CampType.NONE:
                    break;
                case CampType.PLAYER:
                    Vector3 myPos = go.transform.position;
                    Vector3 tagpos = GameUtils.Hero.gameObject.transform.position;
                    float x = Mathf.Abs(tagpos.x - myPos.x);
                    float y = Mathf.Abs(tagpos.y - myPos.y);
                    
                    // With a scope of (3, 2), a hero 2.5 away in x and 1 in y matches, while one
                    // 3.5 away in x does not.
                    if (x <= m_scope.x && y <= m_scope.y)
                        over(GameUtils.Hero.gameObject);
                    break;
                case CampType.MONSTER:
                    GameObject obj;
                    if (GetObj(CampType.MONSTER, out obj))
                    {
                        over(obj);
                    }                   
                    break;
                case CampType.FRIENDLYARMY:
                    //友方军队
                    GameObject objs;
                    if (GetObj(CampType.FRIENDLYARMY, out objs))
                    {
                        over(objs);
                    }
                    break;
            }
        }

        /// <summary>
        /// Picks, among living monsters of the given camp inside the rectangle, the one with the
        /// smallest |dx| + |dy|, skipping null entries.
        /// </summary>
        private bool GetObj(CampType type, out GameObject tag)
        {            
            List<Monster> ms = Singleton<EnemyMgr>.Instance.CurMonstersInfo;
            // Shuffles the manager's own list in place. Because only a strictly smaller distance
            // replaces the current pick, ties go to whichever monster the shuffle placed first.
            Utilitys.RandomizeList(ms);
            Monster monster = null;
            // 999 marks that nothing was found yet, and a match is reported only when len has
            // moved away from it.
            float len = 999f;
            Vector3 myPos = go.transform.position;
            for (int i = 0; i < ms.Count; i++)
            {
                Monster m = ms[i];
                if (m == null || m.m_AttrStrategy.IsDie()) { continue; }
                if (m.roleCamp == type)
                {
                    float x = Mathf.Abs(m.transform.position.x - myPos.x);
                    float y = Mathf.Abs(m.transform.position.y - myPos.y);
                    if (x <= m_scope.x && y <= m_scope.y)
                    {
                        // x is reused to hold the combined distance |dx| + |dy|.
                        x += y;
                        if (x < len)
                        {
                            len = x;
                            monster = m;
                        }
                            
                    }
                }
            }
            if(len!=999f)
            {
                tag = monster.gameObject;
                return true;
            }
            else
            {
                tag = null;
                return false;
            }
        }
    }
}
