/*
 * Holds production year, month and day, project, variant and hardware info with their
 * descriptions, and tracking data as strings, and converts the three date parts to and from a
 * DateTime. It marks no primary property, so only subclasses that add one can use the ClassDef key
 * methods.
 */
using Newtonsoft.Json;
using System;

namespace RestApi.TableDefinition
{
    class EcuLicenseProdInfoClassDef : ClassDef
    {
        [JsonProperty("PROD_M_Prod_Year")]
        public string ProdYear { get; set; }
        [JsonProperty("PROD_M_Prod_Month")]
        public string ProdMonth { get; set; }
        [JsonProperty("PROD_M_Prod_Day")]
        public string ProdDay { get; set; }
        [JsonProperty("Production Date Description")]
        public string ProductionDateDescription { get; set; }
        [JsonProperty("Project ID")]
        public string ProjectID { get; set; }
        [JsonProperty("Project ID Description")]
        public string ProjectDescription { get; set; }
        [JsonProperty("Variant ID")]
        public string VariantID { get; set; }
        [JsonProperty("Variant ID Description")]
        public string VariantDescription { get; set; }
        [JsonProperty("PROD_C_HW_PROD_INFO_4")]
        public string HWInfo4 { get; set; }
        [JsonProperty("PROD_C_HW_PROD_INFO_4 Description")]
        public string HWInfo4Description { get; set; }
        [JsonProperty("PROD_C_HW_PROD_INFO_5")]
        public string HWInfo5 { get; set; }
        [JsonProperty("PROD_C_HW_PROD_INFO_5 Description")]
        public string HWInfo5Description { get; set; }
        [JsonProperty("HW Magic Code")]
        public string HWMagicCode { get; set; }
        [JsonProperty("HW Magic Code Description")]
        public string HWMagicCodeDescription { get; set; }
        [JsonProperty("TrackingNumber")]
        public string TrackingNumber { get; set; }
        [JsonProperty("TrackingDescription")]
        public string TrackingDescription { get; set; }

        public DateTime GetProdDate()
        {
            // Day and month are padded to two digits to fit dd.MM.yyyy, so ProdDay "7" and
            // ProdMonth "9" give "07.09." followed by ProdYear, and all three parts must be
            // non-null.
            string date = ProdDay.PadLeft(2, '0') + "." + ProdMonth.PadLeft(2, '0') + "." + ProdYear;
            // The success flag is not checked, so on a mismatch result holds DateTime.MinValue and
            // that value is returned.
            DateTime.TryParseExact(date, "dd.MM.yyyy", null, System.Globalization.DateTimeStyles.None, out DateTime result);
            return result;
        }
        public void SetProdDate(DateTime ProdDate)
        {
            // Leading zeros are trimmed, so a day of 07 is stored as "7", the unpadded form that
            // GetProdDate pads back.
            ProdDay = ProdDate.ToString("dd").TrimStart(new Char[] { '0' });
            ProdMonth = ProdDate.ToString("MM").TrimStart(new Char[] { '0' });
            ProdYear = ProdDate.ToString("yyyy");
        }
    }
}
