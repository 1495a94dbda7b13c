/*
 * Marks a property as the record key that ClassDef looks up, and only a true flag counts as
 * primary.
 */
using System;

namespace RestApi.TableDefinition
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    sealed class PrimaryPropertyAttribute : Attribute
    {
        public bool IsPrimaryAttribute;

        public PrimaryPropertyAttribute(bool isPrimaryAttribute)
        {
            IsPrimaryAttribute = isPrimaryAttribute;
        }
    }
}
