/*
 * Holds one settable tank-number string.
 */
using ComponentParts;

namespace FactorySettings.Email
{
    public class MailParameters
    {
        public string TankNo { get; set; }
    }
}
