// Stand-in for Mono.Android's Java.Interop.ExportAttribute: names a method that Java code may
// call. Here nothing calls through it; the attribute is only kept.
using System;

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
