/*
 * Names one group and its variable names. The shorter constructors start with an empty list, so
 * VariableNames is null only if null is passed explicitly.
 */
using System.Collections.Generic;

namespace VariableConfigManager.TypeDefinition
{
    class VariableGroup
    {
        public List<string> VariableNames { get; set; }
        public string GroupName { get; set; }

        internal VariableGroup(string GroupName, List<string> VariableNames)
        {
            this.GroupName = GroupName;
            this.VariableNames = VariableNames;
        }
        internal VariableGroup(string GroupName) : this(GroupName, new List<string>())
        {
        }
        internal VariableGroup() : this(null, new List<string>())
        {
        }
    }
}
