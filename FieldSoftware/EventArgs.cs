/*
 * Event arguments that carry one typed, settable value to handlers.
 */
using System;

namespace CalvaVo.FieldSoftware {

    public class EventArgs<T> : EventArgs {

        public EventArgs(T value) {
            Value = value;
        }

        public T Value { get; set; }
    }
}
