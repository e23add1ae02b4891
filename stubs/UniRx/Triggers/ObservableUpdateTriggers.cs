// Stand-in for UniRx.Triggers' ObservableUpdateTrigger and ObservableFixedUpdateTrigger (Update/FixedUpdate as observables); own code written from the game's calls.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        private Subject<Unit> m_update;

        private void Update()
        {
            m_update?.OnNext(Unit.Default);
        }

        private void OnDestroy()
        {
            m_update?.OnCompleted();
        }

        public IObservable<Unit> UpdateAsObservable()
        {
            return m_update ?? (m_update = new Subject<Unit>());
        }
    }

    public class ObservableFixedUpdateTrigger : MonoBehaviour
    {
        private Subject<Unit> m_fixedUpdate;

        private void FixedUpdate()
        {
            m_fixedUpdate?.OnNext(Unit.Default);
        }

        private void OnDestroy()
        {
            m_fixedUpdate?.OnCompleted();
        }

        public IObservable<Unit> FixedUpdateAsObservable()
        {
            return m_fixedUpdate ?? (m_fixedUpdate = new Subject<Unit>());
        }
    }
}
