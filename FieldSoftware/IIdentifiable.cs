/*
 * Exposes a settable identifier of any key type T.
 */
namespace CalvaVo.FieldSoftware
{
    public interface IIdentifiable<T>
    {
        T Id { get; set; }
    }
}
