/*
 * Single-method contract that runs a supplied Action through the implementer.
 */
using System;

namespace CalvaVo.FieldSoftware
{
    public interface ISynchronizer
    {
        void Invoke(Action action);
    }
}
