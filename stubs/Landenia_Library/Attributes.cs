// Stand-in for the author's Landenia_Library attributes: inspector attributes only.
using System;

namespace Landenia_Library.Attribute_Scripts
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ExpandableAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class BoolConverterAttribute : Attribute { }
}
