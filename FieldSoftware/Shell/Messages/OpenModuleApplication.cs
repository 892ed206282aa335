/*
 * Carries one name, set at construction and read-only outside this class.
 */
namespace CalvaVo.FieldSoftware.Shell.Messages
{
    public class OpenModuleApplication
    {
        private string name;

        public string Name
        {
            get { return name; }
            private set { name = value; }
        }

        /// <summary>
        /// The name is stored as given, with no check on its value.
        /// </summary>
        public OpenModuleApplication(string name)
        {
            Name = name;
        }
    }
}
