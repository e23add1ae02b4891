// Stand-in for UniRx's disposables (CompositeDisposable, AddTo); own code written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    /// <summary>Internal helpers: an action run once on Dispose, and a no-op.</summary>
    internal sealed class Disposable : IDisposable
    {
        public static readonly IDisposable Empty = new Disposable(null);

        private Action m_action;

        private Disposable(Action action)
        {
            m_action = action;
        }

        public static IDisposable Create(Action action)
        {
            return new Disposable(action);
        }

        public void Dispose()
        {
            Action a = m_action;
            m_action = null;
            a?.Invoke();
        }
    }

    /// <summary>A group of disposables disposed together; Clear disposes them and keeps the group usable.</summary>
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        /// <summary>
        /// This stub takes no lock around the list, unlike UniRx's CompositeDisposable, which
        /// guards each change to it with a lock.
        /// </summary>
        private readonly List<IDisposable> m_items = new List<IDisposable>();

        public bool IsDisposed { get; private set; }

        public int Count
        {
            get { return m_items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(IDisposable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (IsDisposed)
            {
                item.Dispose();
                return;
            }
            m_items.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            if (item != null && m_items.Remove(item))
            {
                item.Dispose();
                return true;
            }
            return false;
        }

        public void Clear()
        {
            IDisposable[] items = m_items.ToArray();
            m_items.Clear();
            foreach (IDisposable d in items)
            {
                d.Dispose();
            }
        }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            IsDisposed = true;
            Clear();
        }

        public bool Contains(IDisposable item)
        {
            return m_items.Contains(item);
        }

        public void CopyTo(IDisposable[] array, int arrayIndex)
        {
            m_items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<IDisposable> GetEnumerator()
        {
            return ((IEnumerable<IDisposable>)m_items.ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container, GameObject gameObject) where T : IDisposable
        {
            return disposable.AddTo(container).AddTo(gameObject);
        }

        /// <summary>Disposed when the GameObject is destroyed (at once if it is already gone).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            // Unlike UniRx, this stub does not watch a GameObject that has never been active.
            // Unity calls OnDestroy only on objects that were active, so a disposable tied to such
            // an object is not disposed when the object is destroyed.
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            }
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return disposable.AddTo(component.gameObject);
        }
    }
}
