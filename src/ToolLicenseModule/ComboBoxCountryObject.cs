/*
 * Wraps a RegionInfo so a list such as a combo box can show the region's English name while
 * keeping the whole RegionInfo as the item's value.
 */
using System.Globalization;

namespace ToolLicenseModule
{
    /// <summary>
    /// combobox object for country
    /// </summary>
    class ComboBoxCountryObject
    {
        public RegionInfo Value { get; }
        public ComboBoxCountryObject(RegionInfo obj)
        {
            Value = obj;
        }

        public override string ToString()
        {
            return Value.EnglishName;
        }
    }
}
