// Stand-in for UniRx.Triggers' ObservableTrigger2DTrigger (OnTriggerEnter2D/Stay2D/Exit2D as observables); own code written from the game's calls.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public class ObservableTrigger2DTrigger : MonoBehaviour
    {
        private Subject<Collider2D> m_enter;
        private Subject<Collider2D> m_stay;
        private Subject<Collider2D> m_exit;

        private void OnTriggerEnter2D(Collider2D other)
        {
            m_enter?.OnNext(other);
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            m_stay?.OnNext(other);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            m_exit?.OnNext(other);
        }

        private void OnDestroy()
        {
            m_enter?.OnCompleted();
            m_stay?.OnCompleted();
            m_exit?.OnCompleted();
        }

        public IObservable<Collider2D> OnTriggerEnter2DAsObservable()
        {
            return m_enter ?? (m_enter = new Subject<Collider2D>());
        }

        public IObservable<Collider2D> OnTriggerStay2DAsObservable()
        {
            return m_stay ?? (m_stay = new Subject<Collider2D>());
        }

        public IObservable<Collider2D> OnTriggerExit2DAsObservable()
        {
            return m_exit ?? (m_exit = new Subject<Collider2D>());
        }
    }
}
