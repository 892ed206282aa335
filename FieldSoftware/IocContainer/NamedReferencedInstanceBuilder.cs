namespace CalvaVo.FieldSoftware.IocContainer
{
    /// <summary>
    /// Builds by asking the container for the instance registered under another name.
    /// </summary>
    public class NamedReferencedInstanceBuilder<T> : IInstanceBuilder
    {
        private readonly string name;

        public NamedReferencedInstanceBuilder(string name)
        {
            this.name = name;
        }

        public object Build(IContainer context)
        {
            return context.GetInstance<T>(name);
        }
    }
}
