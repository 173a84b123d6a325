// Stand-in for JetBrains.Annotations' [NotNull]: a marker for code analysis, no behaviour.
using System;

namespace JetBrains.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
