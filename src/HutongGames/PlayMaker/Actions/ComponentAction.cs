using Spine.Unity;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Base for actions that work on one component of a target GameObject: UpdateCache(go) fetches
    /// the T on go (kept until the target changes) and says whether it is there. The typed
    /// accessors are this game's additions; each is the cached component seen as that type, null
    /// when T is another type.
    /// </summary>
    public abstract class ComponentAction<T> : FsmStateAction where T : Component
    {
        protected GameObject cachedGameObject;
        protected T cachedComponent;

        protected Avatar avatar
        {
            get { return cachedComponent as Avatar; }
        }

        protected Role role
        {
            get { return cachedComponent as Role; }
        }

        protected Player player
        {
            get { return cachedComponent as Player; }
        }

        protected SkeletonAnimation skeletonAnimation
        {
            get { return cachedComponent as SkeletonAnimation; }
        }

        protected Collider2D collider2D
        {
            get { return cachedComponent as Collider2D; }
        }

        protected BattleObject battleObject
        {
            get { return cachedComponent as BattleObject; }
        }

        protected DOMaterialColor doMat
        {
            get { return cachedComponent as DOMaterialColor; }
        }

        /// <summary>
        /// Caches the T on go; false (with a warning) when go is null or has no T.
        /// </summary>
        protected bool UpdateCache(GameObject go)
        {
            if (go == null)
            {
                return false;
            }

            if (cachedComponent == null || cachedGameObject != go)
            {
                cachedComponent = go.GetComponent<T>();
                cachedGameObject = go;

                if (cachedComponent == null)
                {
                    Debug.LogWarning("Missing component: " + typeof(T).FullName + " on: " + go.name);
                }
            }

            return cachedComponent != null;
        }
    }
}
