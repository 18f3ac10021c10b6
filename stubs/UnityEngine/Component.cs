// Stand-in for UnityEngine.Component and Behaviour: the parts attached to a GameObject.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
        internal override void SetName(string v) { if (m_GameObject != null) m_GameObject.name = v; else base.SetName(v); }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        /// <summary>
        /// An undefined tag simply compares false in this stub, while Unity reports an error when
        /// CompareTag is given a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => m_GameObject.tag == t;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => m_GameObject.GetComponentInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => m_GameObject.GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(t, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type t, bool includeInactive = false) => m_GameObject.GetComponentInParent(t, includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.BroadcastMessage(methodName, parameter, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy && mb.m_Awoken)
                {
                    if (value) Engine.Enable(mb); else Engine.Disable(mb);
                }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
