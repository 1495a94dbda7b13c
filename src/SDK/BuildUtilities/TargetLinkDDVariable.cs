/*
 * Plain data holders: a variable record with name, identifier, type, address, scaling, limits and
 * unit, all kept as strings, and a named group holding a list of such records.
 */
using System.Collections.Generic;

namespace SDK.BuildUtilities
{
    internal class TargetLinkDDVariable
    {
        public string Name { get; set; }
        public string LongIdentifier { get; set; }
        public string Datatype { get; set; }
        /// <summary>
        /// Replaced by SoftwareDescriptionFileClass.UpdateAddresses with the address found in the
        /// map file.
        /// </summary>
        public string Address { get; set; }
        public string Scaling { get; set; }
        public string LowerLimit { get; set; }
        public string UpperLimit { get; set; }
        public string Unit { get; set; }

        // the constructor 
        internal TargetLinkDDVariable(string _name, string _longIdentifier, string _datatype, string _address, string _scaling, string _lowerLimit, string _upperLimit, string _unit)
        {
            this.Name = _name;
            this.LongIdentifier = _longIdentifier;
            this.Datatype = _datatype;
            this.Scaling = _scaling;
            this.LowerLimit = _lowerLimit;
            this.UpperLimit = _upperLimit;
            this.Address = _address;
            this.Unit = _unit;
        }
    }

    /// <summary>
    /// VariablesConfigFileClass adds each member under GroupName plus "_custom".
    /// </summary>
    internal class TargetLinkDDGroup
    {
        public string GroupName { get; set; }
        public List<TargetLinkDDVariable> Variables { get; set; }
    }

}
