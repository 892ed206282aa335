/*
 * Message that carries a Settings object; it is set in the constructor, and its private setter
 * leaves it read-only to receivers.
 */
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.Messages
{
    public class SettingsSaved
    {

        #region Constructors (1)

        public SettingsSaved(Settings settings)
        {
            Settings = settings;
        }

        #endregion Constructors

        #region Properties (1)

        public Settings Settings { get; private set; }

        #endregion Properties
    }
}
