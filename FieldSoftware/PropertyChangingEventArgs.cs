/*
 * Event data that carries a property name, fixed at construction and readable through an
 * overridable getter.
 */
namespace CalvaVo.FieldSoftware
{
    using System;

    public class PropertyChangingEventArgs : EventArgs
    {
        public PropertyChangingEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public virtual string PropertyName { get; private set; }
    }
}
