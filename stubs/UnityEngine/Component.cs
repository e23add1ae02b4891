// Stand-in for UnityEngine.Component (back-references and component lookups on its GameObject); own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public Component()
        {
        }

        public GameObject gameObject
        {
            // Still returns the owner after the component is destroyed, unlike Unity, which throws
            // MissingReferenceException.
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return (object)m_GameObject != null ? m_GameObject.m_Transform : null; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public Component GetComponent(string type)
        {
            return m_GameObject.GetComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            return m_GameObject.TryGetComponent<T>(out component);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return m_GameObject.GetComponents(type);
        }

        public void GetComponents<T>(List<T> results)
        {
            m_GameObject.GetComponents<T>(results);
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return m_GameObject.GetComponentInChildren(type);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren(type, includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren(type, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public Component GetComponentInParent(Type type)
        {
            return m_GameObject.GetComponentInParent(type);
        }

        public T[] GetComponentsInParent<T>()
        {
            return m_GameObject.GetComponentsInParent<T>();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInParent<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            m_GameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName)
        {
            m_GameObject.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            m_GameObject.BroadcastMessage(methodName, parameter);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            m_GameObject.BroadcastMessage(methodName, parameter, options);
        }
    }
}
