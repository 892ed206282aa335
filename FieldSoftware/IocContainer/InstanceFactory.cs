using System;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// The builders registered for one type, by name, with the one that serves an unnamed request.
    /// </summary>
    public class InstanceFactory : LazyDictionary<string, IInstanceBuilder>
    {
        public InstanceFactory(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }

        public IInstanceBuilder Default { get; set; }
    }
}
