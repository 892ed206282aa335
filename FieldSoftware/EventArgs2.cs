using System;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Carries two typed values with an event.
    /// </summary>
    public class EventArgs<T1, T2> : EventArgs
    {
        public EventArgs(T1 value1, T2 value2)
        {
            Value1 = value1;
            Value2 = value2;
        }

        public T1 Value1 { get; set; }

        public T2 Value2 { get; set; }
    }
}
