/*
 * A unit that connects to an IContainer and later disconnects.
 */
using CalvaVo.FieldSoftware.IocContainer;

namespace CalvaVo.FieldSoftware.Shell
{
    public interface IModule
    {
        void Connect(IContainer container);
        void Disconnect();
    }
}
