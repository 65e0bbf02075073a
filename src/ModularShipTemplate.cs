/*
 * Describes modular ships: an attachment point holds an offset and the module types it accepts,
 * and a template holds localized name, description and abbreviation texts plus its list of module
 * types.
 */
using System.Xml.Serialization;

namespace AIWar
{
    public class ShipAttachmentPoint
    {
        public readonly int XOffset;
        public readonly int YOffset;
        public readonly ForegroundObjectType[] AllowedObjectTypes;

        public ShipAttachmentPoint(int XOffset, int YOffset, ForegroundObjectType[] AllowedObjectTypes)
        {
            this.XOffset = XOffset;
            this.YOffset = YOffset;
            this.AllowedObjectTypes = AllowedObjectTypes;
        }

        /// <summary>
        /// Linear search through the allowed types; an empty array accepts no module.
        /// </summary>
        public bool CanMountModule(ForegroundObjectType moduleType)
        {
            for (int index = 0; index < AllowedObjectTypes.Length; index++)
            {
                if (AllowedObjectTypes[index] == moduleType)
                    return true;
            }
            return false;
        }
    }

    public class ModularShipTemplate
    {
        public const int NO_TEMPLATE = -1;

        public readonly string DisplayName;
        public readonly string Description;
        public readonly string Abbreviation;

        public readonly ForegroundObjectType[] ModuleTypes;

        public ModularShipTemplate(ForegroundObjectType parentShipType, int templateIndex, ForegroundObjectType[] ModuleTypes)
        {
            // Keys join the ship type's string form, the template index and a suffix: a type whose
            // name is X with index 2 reads X_Template_2_Full, and the _Desc and _Abbr keys follow
            // the same pattern.
            DisplayName = Language.Current.GetValue(parentShipType + "_Template_" + templateIndex + "_Full");
            Description = Language.Current.GetValue(parentShipType + "_Template_" + templateIndex + "_Desc");
            Abbreviation = Language.Current.GetValue(parentShipType + "_Template_" + templateIndex + "_Abbr");

            // The array reference is stored as given, not copied, so later changes by the caller
            // show through.
            this.ModuleTypes = ModuleTypes;
        }
    }
}
