/*
 * Builds an object by returning the container's GetAllInstances result for T.
 */
namespace CalvaVo.FieldSoftware.IocContainer
{
    public class ListInstanceBuilder<T> : IInstanceBuilder
    {
        public object Build(IContainer context)
        {
            return context.GetAllInstances<T>();
        }
    }
}
