/*
 * Message that carries the name of a communications instance whose radio communications were
 * closed; the name is fixed at construction.
 */
namespace CalvaVo.FieldSoftware.Orion.Messages
{
    public class RadioCommunicationsClosed
    {
        public RadioCommunicationsClosed(string communicationsInstanceName)
        {
            this.CommunicationsInstanceName = communicationsInstanceName;
        }

        public string CommunicationsInstanceName { get; private set; }
    }
}
