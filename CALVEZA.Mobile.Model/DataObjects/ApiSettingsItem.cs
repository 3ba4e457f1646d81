/*
 * A single named setting value, with a flag saying whether Setting holds encrypted text.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ApiSettingsItem
    {

        public bool IsEncrypted { get; set; }

        public string Name { get; set; }

        public string Setting { get; set; }
    }
}
