// Stand-in for UniRx.Triggers' ObservableTriggerExtensions (adds the trigger component to the object and returns its observable); own code written from the game's calls.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        private static T GetOrAdd<T>(GameObject gameObject) where T : Component
        {
            T trigger = gameObject.GetComponent<T>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<T>();
            }
            return trigger;
        }

        private static GameObject Owner(Component component)
        {
            return component == null ? null : component.gameObject;
        }

        // ---- Update / FixedUpdate ----

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Empty<Unit>() : GetOrAdd<ObservableUpdateTrigger>(gameObject).UpdateAsObservable();
        }

        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return Owner(component).UpdateAsObservable();
        }

        public static IObservable<Unit> FixedUpdateAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Empty<Unit>() : GetOrAdd<ObservableFixedUpdateTrigger>(gameObject).FixedUpdateAsObservable();
        }

        public static IObservable<Unit> FixedUpdateAsObservable(this Component component)
        {
            return Owner(component).FixedUpdateAsObservable();
        }

        // ---- OnDestroy ----

        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Return(Unit.Default) : GetOrAdd<ObservableDestroyTrigger>(gameObject).OnDestroyAsObservable();
        }

        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
        {
            return Owner(component).OnDestroyAsObservable();
        }

        // ---- 2D triggers ----

        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Empty<Collider2D>() : GetOrAdd<ObservableTrigger2DTrigger>(gameObject).OnTriggerEnter2DAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this Component component)
        {
            return Owner(component).OnTriggerEnter2DAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerStay2DAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Empty<Collider2D>() : GetOrAdd<ObservableTrigger2DTrigger>(gameObject).OnTriggerStay2DAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerStay2DAsObservable(this Component component)
        {
            return Owner(component).OnTriggerStay2DAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Empty<Collider2D>() : GetOrAdd<ObservableTrigger2DTrigger>(gameObject).OnTriggerExit2DAsObservable();
        }

        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this Component component)
        {
            return Owner(component).OnTriggerExit2DAsObservable();
        }
    }
}
