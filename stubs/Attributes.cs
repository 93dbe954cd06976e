// Stand-in for the Unity engine (and MyBox): the attributes src/ marks its fields with. Markers only.
using System;

namespace UnityEngine {
    public class SerializeFieldAttribute : Attribute { }
    public class HideInInspectorAttribute : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(int height) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace MyBox {
    public class ConditionalFieldAttribute : Attribute { public ConditionalFieldAttribute(string fieldToCheck, bool inverse) { } }
}
