// Plain stand-in for Ludiq's extension that adds a component to another component's GameObject.
using UnityEngine;

namespace Ludiq
{
    public static class ComponentExtensions
    {
        public static T AddComponent<T>(this Component component) where T : Component, new() => component.gameObject.AddComponent<T>();
    }
}
