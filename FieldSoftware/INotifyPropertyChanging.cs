/*
 * Its own delegate and event for announcing that a property is about to change.
 */
namespace CalvaVo.FieldSoftware
{
    public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);

    public interface INotifyPropertyChanging
    {
        event PropertyChangingEventHandler PropertyChanging;
    }
}
