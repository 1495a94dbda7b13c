/*
 * Gives every table record a way to find its key by reflection, checking each public property for
 * a PrimaryPropertyAttribute with IsPrimaryAttribute set to true. GetNameOfPrimaryProperty returns
 * that property's JSON name and GetValueOfPrimaryProperty its current string value. Both need
 * exactly one such property in the runtime type, counting inherited ones, and throw otherwise.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace RestApi.TableDefinition
{
    abstract class ClassDef
    {
        public string GetNameOfPrimaryProperty()
        {
            uint primPropCounter = 0;
            string primPropName = "";
            // GetType() gives the derived runtime type, so primary properties declared in base
            // classes such as AccessControl_TemplateInfo are found too.
            PropertyInfo[] propsInfo = GetType().GetProperties();
            foreach (PropertyInfo pi in propsInfo)
            {
                PrimaryPropertyAttribute pa = (PrimaryPropertyAttribute)Attribute.GetCustomAttribute(pi, typeof(PrimaryPropertyAttribute));
                if (pa != null && pa.IsPrimaryAttribute)
                {
                    JsonPropertyAttribute jsonProp = (JsonPropertyAttribute)Attribute.GetCustomAttribute(pi, typeof(JsonPropertyAttribute));

                    primPropCounter++;
                    // The JSON name is returned rather than the C# name, so the primary property
                    // must also carry a JsonProperty attribute.
                    primPropName = jsonProp.PropertyName;
                }
            }
            // With zero matches, as for ErrorReportingClassDef, or with two matches, the exception
            // reports that count.
            if (primPropCounter == 1)
            {
                return primPropName;
            }
            else
            {
                throw new Exception("Error in GetNameOfPrimaryProperty: The object has an invalid number of properties with PrimaryPropertyAttribute set to true! Number of found properties: " + primPropCounter);
            }

        }
        
        public string GetValueOfPrimaryProperty()
        {
            uint primPropCounter = 0;
            string primPropValue = "";
            PropertyInfo[] propsInfo = GetType().GetProperties();
            foreach (PropertyInfo pi in propsInfo)
            {
                PrimaryPropertyAttribute pa = (PrimaryPropertyAttribute)Attribute.GetCustomAttribute(pi, typeof(PrimaryPropertyAttribute));
                if (pa != null && pa.IsPrimaryAttribute)
                {
                    primPropCounter++;

                    //This will only work if the Property has a string value type
                    primPropValue = (string)pi.GetValue(this);
                }
            }
            if (primPropCounter == 1)
            {
                return primPropValue;
            }
            else
            {
                throw new Exception("Error in GetNameOfPrimaryProperty: The object has an invalid number of properties with PrimaryPropertyAttribute set to true! Number of found properties: " + primPropCounter);
            }

        }
    }
}
