/*
 * Offers the shared tradeskill group names as a drop-down list for a string property in a property
 * grid, while still letting any other name be typed.
 */
using System.ComponentModel;

namespace AOCrafter.Core
{
    class GroupNameConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Tradeskill.GroupNames);
        }
    }
}
