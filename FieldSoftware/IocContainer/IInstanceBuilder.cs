namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Provides the ability to build instances residing inside a container.
    /// </summary>
    public interface IInstanceBuilder
    {
        /// <summary>
        /// The container is passed in so a builder can resolve its own dependencies.
        /// </summary>
        object Build(IContainer context);
    }
}
