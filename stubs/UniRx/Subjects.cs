// Stand-in for UniRx's Subject<T> and AsyncSubject<T> (plus the internal observer behind Subscribe); own code written from the game's calls.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    /// <summary>Observer from delegates; ignores everything after the first OnError/OnCompleted.</summary>
    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        public static readonly Action<Exception> Throw = e => ExceptionDispatchInfo.Capture(e).Throw();
        public static readonly Action Nop = () => { };

        private readonly Action<T> m_onNext;
        private readonly Action<Exception> m_onError;
        private readonly Action m_onCompleted;
        private bool m_stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            m_onNext = onNext;
            m_onError = onError ?? Throw;
            m_onCompleted = onCompleted ?? Nop;
        }

        public void OnNext(T value)
        {
            if (!m_stopped)
            {
                m_onNext(value);
            }
        }

        public void OnError(Exception error)
        {
            if (m_stopped)
            {
                return;
            }
            m_stopped = true;
            m_onError(error);
        }

        public void OnCompleted()
        {
            if (m_stopped)
            {
                return;
            }
            m_stopped = true;
            m_onCompleted();
        }
    }

    /// <summary>Hot observable: passes each OnNext to the current observers.</summary>
    public sealed class Subject<T> : IObserver<T>, IObservable<T>
    {
        /// <summary>
        /// This stub takes no lock around the observer list, unlike UniRx's Subject, which locks
        /// when observers subscribe and unsubscribe.
        /// </summary>
        private readonly List<IObserver<T>> m_observers = new List<IObserver<T>>();
        private bool m_stopped;
        private Exception m_error;

        public void OnNext(T value)
        {
            if (m_stopped)
            {
                return;
            }
            foreach (IObserver<T> o in m_observers.ToArray())
            {
                o.OnNext(value);
            }
        }

        /// <summary>
        /// A null error is accepted here, unlike UniRx, which throws ArgumentNullException. The
        /// subject then stops with m_error null, so a later Subscribe gets OnCompleted instead of
        /// OnError.
        /// </summary>
        public void OnError(Exception error)
        {
            if (m_stopped)
            {
                return;
            }
            m_stopped = true;
            m_error = error;
            IObserver<T>[] observers = m_observers.ToArray();
            m_observers.Clear();
            foreach (IObserver<T> o in observers)
            {
                o.OnError(error);
            }
        }

        public void OnCompleted()
        {
            if (m_stopped)
            {
                return;
            }
            m_stopped = true;
            IObserver<T>[] observers = m_observers.ToArray();
            m_observers.Clear();
            foreach (IObserver<T> o in observers)
            {
                o.OnCompleted();
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (m_stopped)
            {
                if (m_error != null)
                {
                    observer.OnError(m_error);
                }
                else
                {
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            }
            m_observers.Add(observer);
            return Disposable.Create(() => m_observers.Remove(observer));
        }
    }

    /// <summary>Keeps the last OnNext and hands it (then completion) to every observer, present or later, once completed.</summary>
    public sealed class AsyncSubject<T> : IObserver<T>, IObservable<T>
    {
        private readonly List<IObserver<T>> m_observers = new List<IObserver<T>>();
        private T m_value;
        private bool m_hasValue;
        private bool m_stopped;
        private Exception m_error;

        public void OnNext(T value)
        {
            if (m_stopped)
            {
                return;
            }
            m_value = value;
            m_hasValue = true;
        }

        /// <summary>
        /// As in Subject above, a null error is not rejected, unlike UniRx. Send then treats the
        /// subject as completed and hands over the last value.
        /// </summary>
        public void OnError(Exception error)
        {
            if (m_stopped)
            {
                return;
            }
            m_stopped = true;
            m_error = error;
            Release();
        }

        public void OnCompleted()
        {
            if (m_stopped)
            {
                return;
            }
            m_stopped = true;
            Release();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (m_stopped)
            {
                Send(observer);
                return Disposable.Empty;
            }
            m_observers.Add(observer);
            return Disposable.Create(() => m_observers.Remove(observer));
        }

        private void Release()
        {
            IObserver<T>[] observers = m_observers.ToArray();
            m_observers.Clear();
            foreach (IObserver<T> o in observers)
            {
                Send(o);
            }
        }

        private void Send(IObserver<T> observer)
        {
            if (m_error != null)
            {
                observer.OnError(m_error);
                return;
            }
            if (m_hasValue)
            {
                observer.OnNext(m_value);
            }
            observer.OnCompleted();
        }
    }
}
