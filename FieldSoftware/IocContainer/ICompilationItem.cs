/*
 * Writes its registrations into a type-keyed cache of instance factories.
 */
using System;
using CalvaVo.FieldSoftware.Collections;

namespace CalvaVo.FieldSoftware.IocContainer
{
    public interface ICompilationItem
    {
        void CompileTo(Cache<Type, InstanceFactory> model);
    }
}
