// Stand-in for Zenject's scene context: installers bind instances into a container that fills [Inject] members.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
    }

    public class MonoInstaller : MonoBehaviour
    {
        protected internal DiContainer Container;

        public virtual void InstallBindings()
        {
        }
    }

    public class MonoInstaller<TDerived> : MonoInstaller
    {
    }

    public class DiContainer
    {
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void BindInstance<T>(T instance) { instances[typeof(T)] = instance; }

        // The scene's start, called by the host once the scene is built (after Awake, before Start): every
        // installer, active or not, binds into one container, then every [Inject] field or property of every
        // component in the scene is set from it.
        public static void InjectScene()
        {
            var container = new DiContainer();
            var behaviours = new List<MonoBehaviour>();
            foreach (var root in Engine.Roots)
                behaviours.AddRange(root.GetComponentsInChildren<MonoBehaviour>(true));
            foreach (var b in behaviours)
                if (b is MonoInstaller installer)
                {
                    installer.Container = container;
                    installer.InstallBindings();
                }
            foreach (var b in behaviours)
                container.Inject(b);
        }

        void Inject(object target)
        {
            for (var t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!m.IsDefined(typeof(InjectAttribute), false))
                        continue;
                    var field = m as FieldInfo;
                    var type = field != null ? field.FieldType : ((PropertyInfo)m).PropertyType;
                    if (!instances.TryGetValue(type, out var value))
                        throw new InvalidOperationException("Unable to resolve " + type.Name + " for " + t.Name + "." + m.Name);
                    if (field != null)
                        field.SetValue(target, value);
                    else
                        ((PropertyInfo)m).SetValue(target, value);
                }
        }
    }
}
