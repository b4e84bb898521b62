// Stand-in for UnityEngine's script attributes (editor/inspector hints and [RequireComponent]).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        private readonly string menu;
        /// <summary>
        /// Only the menu-name constructor exists here; Unity's AddComponentMenu also takes a sort
        /// order and exposes it as componentOrder, which this stub lacks.
        /// </summary>
        public AddComponentMenuAttribute(string menuName) { menu = menuName; }
        public string componentMenu { get { return menu; } }
    }

    // Unity limits this to classes; some game files put it on methods, where it has no effect.
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public readonly Type m_Type1;
        public readonly Type m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
