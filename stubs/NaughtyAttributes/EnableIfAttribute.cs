// Stand-in for NaughtyAttributes' EnableIf: an inspector attribute only.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnableIfAttribute : Attribute
    {
        public EnableIfAttribute(string condition) { }
    }
}
