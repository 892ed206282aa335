/*
 * Declares three classes with the same shape, each holding two 32-element ulong arrays, ek and dk,
 * which start zero-filled.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    class des1
    {
        public ulong[] ek=new ulong[32];
        public ulong[] dk = new ulong[32];
    }

    class des2
    {
        public ulong[] ek = new ulong[32];
        public ulong[] dk = new ulong[32];
    }

    class des3
    {
        public ulong[] ek = new ulong[32];
        public ulong[] dk = new ulong[32];
    }
}
