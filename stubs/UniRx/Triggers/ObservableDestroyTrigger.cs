// Stand-in for UniRx.Triggers' ObservableDestroyTrigger (OnDestroy as an observable; disposes what AddTo tied to the object); own code written from the game's calls.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        private bool m_calledDestroy;
        private Subject<Unit> m_onDestroy;
        private CompositeDisposable m_disposablesOnDestroy;

        private void OnDestroy()
        {
            if (m_calledDestroy)
            {
                return;
            }
            m_calledDestroy = true;
            m_disposablesOnDestroy?.Dispose();
            if (m_onDestroy != null)
            {
                m_onDestroy.OnNext(Unit.Default);
                m_onDestroy.OnCompleted();
            }
        }

        /// <summary>Emits Unit and completes when the object is destroyed (at once if it already was).</summary>
        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (this == null || m_calledDestroy)
            {
                return Observable.Return(Unit.Default);
            }
            return m_onDestroy ?? (m_onDestroy = new Subject<Unit>());
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (m_calledDestroy)
            {
                disposable.Dispose();
                return;
            }
            if (m_disposablesOnDestroy == null)
            {
                m_disposablesOnDestroy = new CompositeDisposable();
            }
            m_disposablesOnDestroy.Add(disposable);
        }
    }
}
