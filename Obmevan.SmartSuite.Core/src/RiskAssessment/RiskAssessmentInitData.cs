/*
 * Holds the serialized inputs for the risk calculation and converts them into the shape the
 * calculation manager takes. Convert works in a fixed order: codes become a two-level dictionary,
 * parameters become barrels with localized value text, matrix JSON becomes four-level byte arrays,
 * and the passed controls become a RiskControl array. Absent parts are skipped rather than
 * defaulted, except Codes, which is always read. Convert does not read
 * HazardRatingCalculationTables or RiskAssessmentDomainInfo.
 */
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.RiskAssessmentLogic.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Obmevan.SmartSuite.Core.Entities.RiskAssessment
{
    [DataContract]
    public class RiskAssessmentInitData
    {
        [DataMember]
        public RiskAssessmentCodes Codes { get; set; }

        [DataMember]
        public GetHazardRatingCalculationTablesResponse HazardRatingCalculationTables { get; set; }

        [DataMember]
        public RiskLevelMatrix RiskLevelMatrix { get; set; }

        [DataMember]
        public RiskLevelMatrix RiskLevelMatrixUserDefined { get; set; }

        [DataMember]
        public List<RiskParameter> RiskParameters { get; set; }

        [DataMember]
        public RiskAssessmentDomainInfo RiskAssessmentDomainInfo { get; set; }

        /// <summary>
        /// data and data.Codes must be non-null, while controls may be null or empty.
        /// </summary>
        public static RiskAssessmentCalculationManagerInitData Convert(RiskAssessmentInitData data, List<Control> controls)
        {
            var managerData = new RiskAssessmentCalculationManagerInitData();
            var codes = new Dictionary<string, Dictionary<string, RiskAssessmentCodeModel>>();
            foreach (var codesInfo in data.Codes)
            {
                var codeData = new Dictionary<string, RiskAssessmentCodeModel>();
                foreach (var codeModel in codesInfo.CodeData)
                {
                    // Codes are keyed by code within their code type, so a repeated code in one
                    // type, or a repeated code type at the outer Add, throws ArgumentException.
                    // Each model also records its code type.
                    codeData.Add(codeModel.Code, new RiskAssessmentCodeModel
                    {
                        Text = codeModel.Text,
                        Id = codeModel.Id,
                        Code = codeModel.Code,
                        Hazard = codeModel.Hazard,
                        SGroup = codeModel.SGroup,
                        Type = codesInfo.CodeType
                    });
                }
                codes.Add(codesInfo.CodeType, codeData);
            }
            managerData.Codes = codes;
            // Created even when RiskParameters is null, so the manager always receives a
            // dictionary, possibly an empty one.
            managerData.Barrels = new Dictionary<string, Barrel>();
            if (data.RiskParameters != null)
            {
                foreach (var riskParameter in data.RiskParameters)
                {
                    var riskValues = new Dictionary<string, BarrelValue>();
                    foreach (var riskParameterValue in riskParameter.Values)
                    {
                        // Text comes from BarrelDictionary by value id, so id 2 gives "medium",
                        // and an id outside 1 to 25 throws KeyNotFoundException. Ids become
                        // strings, ParameterId becomes TableId, and Type fills
                        // TableForCalculation.
                        var barrelValue = new BarrelValue
                        {
                            BarrelId = riskParameterValue.Id.ToString(),
                            CalculationValue = riskParameterValue.CalculatingValue,
                            DatabaseValue = riskParameterValue.Value,
                            Text = RiskAssesssmentLocalizations.BarrelDictionary[riskParameterValue.Id],
                            TableId = riskParameterValue.ParameterId.ToString(),
                            TableForCalculation = riskParameterValue.Type
                        };
                        // Values are keyed by Name and barrels by parameter Name, so a duplicate
                        // name at either level throws ArgumentException.
                        riskValues.Add(riskParameterValue.Name, barrelValue);
                    }

                    var barrel = new Barrel
                    {
                        Id = riskParameter.Id.ToString(),
                        Name = riskParameter.Name,
                        Values = riskValues
                    };
                    managerData.Barrels.Add(riskParameter.Name, barrel);
                }
            }

            if (data.RiskLevelMatrix != null)
            {
                // Each matrix is JSON text deserialized into a four-level jagged byte array. A
                // missing matrix object leaves both of its tables unset, and the user-defined pair
                // is handled the same way on its own.
                managerData.RiskTableForLiquidChemicalCalculationTable =
                    JsonConvert.DeserializeObject<byte[][][][]>(data.RiskLevelMatrix.LiquidMatrix);
                managerData.RiskTableForSolidChemicalCalculationTable =
                    JsonConvert.DeserializeObject<byte[][][][]>(data.RiskLevelMatrix.SolidMatrix);
            }

            if (data.RiskLevelMatrixUserDefined != null)
            {
                managerData.UserDefinedRiskTableForLiquidChemicalCalculationTable =
                    JsonConvert.DeserializeObject<byte[][][][]>(data.RiskLevelMatrixUserDefined.LiquidMatrix);
                managerData.UserDefinedRiskTableForSolidChemicalCalculationTable =
                    JsonConvert.DeserializeObject<byte[][][][]>(data.RiskLevelMatrixUserDefined.SolidMatrix);
            }

            // Null or empty controls leave SavedControls unassigned here. Order is kept index for
            // index, and a Type of 0 maps to Predefined while every other value maps to
            // UserDefined.
            if (controls != null && controls.Any())
            {
                var savedControls = new RiskControl[controls.Count];
                for (var index = 0; index < controls.Count; index++)
                {
                    savedControls[index] = new RiskControl
                    {
                        Id = controls[index].Id,
                        Name = controls[index].Name,
                        Level = controls[index].Level,
                        Type = controls[index].Type == 0 ? ControlType.Predefined : ControlType.UserDefined
                    };
                }
                managerData.SavedControls = savedControls;
            }

            return managerData;
        }
    }

    public class RiskAssesssmentLocalizations
    {
        /// <summary>
        /// Static lookup from barrel value ids 1 to 25 to the text keys that Convert stores in
        /// BarrelValue.Text. Any other id is absent.
        /// </summary>
        public static Dictionary<int, string> BarrelDictionary = new Dictionary<int, string> {
                { 1, "low" },
                { 2, "medium" },
                { 3, "high" },
                { 4, "solid" },
                { 5, "crystal" },
                { 6, "powder" },
                { 7, "nanos" },
                { 8, "microlitres" },
                { 9, "millilitres" },
                { 10, "litres" },
                { 11, "tonnes" },
                { 12, "micrograms" },
                { 13, "grams" },
                { 14, "kilograms" },
                { 15, "tonnes" },
                { 16, "daily" },
                { 17, "weekly" },
                { 18, "monthly" },
                { 19, ">monthly" },
                { 20, "unknown" },
                { 21, "unknown" },
                { 22, ">4hrs" },
                { 23, "1-4hrs" },
                { 24, "30-60min" },
                { 25, "<30min" } };
    }
}
