/*
 * Supplies one fixed object to the container: Build ignores the context and returns the instance
 * given to the constructor on every call.
 */
namespace CalvaVo.FieldSoftware.IocContainer
{
    public class LiteralInstanceBuilder : IInstanceBuilder
    {
        private object literal;

        public LiteralInstanceBuilder(object literal)
        {
            this.literal = literal;
        }

        #region IInstanceBuilder Members

        public object Build(IContainer context)
        {
            return this.literal;
        }

        #endregion
    }
}
