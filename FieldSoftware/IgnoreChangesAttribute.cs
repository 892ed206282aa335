/*
 * A property-only marker attribute with no members or stored values.
 */
using System;

namespace CalvaVo.FieldSoftware
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreChangesAttribute : Attribute
    {
    }
}
