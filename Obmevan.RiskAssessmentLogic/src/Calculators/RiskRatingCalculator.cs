using System.Linq;

using Obmevan.RiskAssessmentLogic.Data;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.RiskAssessmentLogic.Enums;
using Obmevan.RiskAssessmentLogic.Extensions;

namespace Obmevan.RiskAssessmentLogic.Calculators
{
    /// <summary>
    /// Allows to generate risk rating value based on certain parameters.
    /// --------------------------------------------------------
    /// Calculation is done diffrent based on chemical state:
    /// -solids:
    /// table dependency - dustiness, scale_of_use
    /// -liquids/gasses:
    /// table dependency - volatilly, scale_of_use
    /// </summary>
    public class RiskRatingCalculator
    {
        /// <summary>
        /// Value returned in case, we not calculate for Undefined hazard rating value
        /// </summary>
        public const int UndefinedRiskRatingValue = -1;

        /// <summary>
        /// Highest Volatility index
        /// </summary>        
        private const int HIGH_VOLATALITY_INDEX = 2;

        /// <summary>
        /// Dictionary contains key(name of enum parameter)-value(values spicific to every enum parameter) pair(s) 
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, Entities.Barrel> _barrels;

        /// <summary>
        /// This calculation table is used when Calculation type
        /// is set to Obmevan.
        /// Constructed from Liquid/Gas table.
        /// </summary>
        private readonly byte[][][][] _defaultRiskTableForLiquidChemicalHealthMode;

        /// <summary>
        /// This calcultation table is used when Calculation type
        /// is set to Obmevan.
        /// Constructed from Solid table.
        /// </summary>
        private readonly byte[][][][] _defaultRiskTableForSolidChemicalHealthMode;

        /// <summary>
        /// Frequency of use calculation lookup table
        /// </summary>
        private readonly byte[][] _frequencyOfUseLookUpTable;

        /// <summary>
        /// This calculation table is used when Calculation type
        /// is set to User_Defined.
        /// </summary>
        private readonly byte[][][][] _userDefinedRiskTableForLiquidChemicalHealthMode;

        /// <summary>
        /// This calcultation table is used when Calculation type
        /// is set to User_Defined .
        /// Constructed from Solid table.
        /// </summary>
        private readonly byte[][][][] _userDefinedRiskTableForSolidChemicalHealthMode;

        /// <summary>
        /// Constructor for RiskRatingCalculator 
        /// </summary>
        /// <param name="barrels">Dictionary contains key(name of enum parameter)-value(spicific values to every enum parameter) pair(s)</param>
        /// <param name="defaultRiskTableForLiquidChemicalHealthMode">Risk rating table, for liquid/gas chemicals - obmevan default</param>        
        /// <param name="defaultRiskTableForSolidChemicalHealthMode">Risk rating table, for solid chemicals - obmevan default</param>
        /// <param name="userDefinedRiskTableForLiquidChemicalHealthMode">Risk rating table, for liquid/gas chemicals - user defined</param>        
        /// <param name="userDefinedRiskTableForSolidChemicalHealthMode">Risk rating table, for solid chemicals - user defined</param>                
        /// <param name="frequencyOfUseLookUpTable">Frequency of use lookup table, default table is used when not given</param>
        public RiskRatingCalculator(
            System.Collections.Generic.Dictionary<string, Barrel> barrels,
            byte[][][][] defaultRiskTableForLiquidChemicalHealthMode,
            byte[][][][] defaultRiskTableForSolidChemicalHealthMode,
            byte[][][][] userDefinedRiskTableForLiquidChemicalHealthMode,
            byte[][][][] userDefinedRiskTableForSolidChemicalHealthMode,
            byte[][] frequencyOfUseLookUpTable)
        {
            _barrels = barrels;
            _defaultRiskTableForLiquidChemicalHealthMode = defaultRiskTableForLiquidChemicalHealthMode;
            _defaultRiskTableForSolidChemicalHealthMode = defaultRiskTableForSolidChemicalHealthMode;
            // A null frequency table falls back to the built-in Frequency.Data. The risk tables
            // have no such fallback.
            _frequencyOfUseLookUpTable = frequencyOfUseLookUpTable ?? Frequency.Data;
            _userDefinedRiskTableForLiquidChemicalHealthMode =
                userDefinedRiskTableForLiquidChemicalHealthMode;
            _userDefinedRiskTableForSolidChemicalHealthMode =
                userDefinedRiskTableForSolidChemicalHealthMode;
        }

        /// <summary>
        /// Calculate Health Risk Rating value based on selected hazard rating and other chemical paramenters
        /// </summary>
        /// <param name="riskAssessment">Cas insformation object used in calculation</param>
        /// <param name="healthHazardRating">Selected chemical health hazard rating</param>
        /// <param name="type">Used calculation type.</param>
        /// <returns>Calculated risk rating value for selected parameters</returns>
        public int CalculateHealthRiskRating(
            RiskAssessmentForCalculationData riskAssessment,
            int healthHazardRating = UndefinedRiskRatingValue,
            RiskAssessmentCalculationTypeEnum type = RiskAssessmentCalculationTypeEnum.Obmevan)
        {
            // The table is chosen from the chemical state before the undefined check, so an
            // unmatched barrel entry throws here even when the rating would be undefined.
            var riskTable = GetCalculationTableForRiskAssessment(riskAssessment, type);

            if (healthHazardRating == UndefinedRiskRatingValue)
            {
                return UndefinedRiskRatingValue;
            }

            var commonFrequency = CalculateCommonFrequency(riskAssessment);
            var state = CalculateChemicalState(riskAssessment);
            // This must run before the volatility lookup below: it rewrites the entity's State
            // text and, for a gas, forces Volatility to the highest index, so a gas is always
            // looked up at volatility 2.
            AdoptState(riskAssessment, state);
            var scaleOfUseCalculationValue = GetScaleOfUseCalculationValue(riskAssessment, state);

            //  if state is solid, we need do lookup for dustiness, else volatility.
            var chemicalStateCalculationValue = state ==
                                                RiskAssessmentChemicalStateEnum.Solid
                                                    ? GetBarrelCalculationValue(riskAssessment.Dustiness.ToString(),
                                                        RiskAssessmentEnums.BarrelsEnum.DustinessBarrel)
                                                    : GetBarrelCalculationValue(riskAssessment.Volatility.ToString(),
                                                        RiskAssessmentEnums.BarrelsEnum.VolatilityBarrel);

            // Hazard rating N (5) short-circuits to risk rating N (0) without reading the table.
            // Otherwise A to E (0 to 4) index the last dimension directly. The frequency value
            // from the lookup table is 1-based, so it is shifted down by one; a frequency of 1
            // reads slot 0.
            var healthRating = healthHazardRating ==
                               (int)RiskAssessmentHazardRatingEnum.N
                                   ? (int)RiskAssessmentRiskRatingEnum.N
                                   : riskTable[scaleOfUseCalculationValue][chemicalStateCalculationValue][commonFrequency - 1][healthHazardRating];

            return healthRating;
        }

        /// <summary>
        /// Calculate chemical state 
        /// </summary>
        /// <param name="riskAssessment">paramaters used in calculations</param>
        /// <returns>chemical state</returns>
        private static RiskAssessmentChemicalStateEnum CalculateChemicalState(RiskAssessmentForCalculationData riskAssessment)
        {
            // This is the result when the user state matches no case below.
            var state = RiskAssessmentChemicalStateEnum.Solid;
            var userState = ConvertStateFromStringToEnum(riskAssessment.State);
            var boilingTemperature = riskAssessment.BoilingPoint;
            var meltingTemperature = riskAssessment.MeltingPoint;
            var operatingTemperature = riskAssessment.OperatingTemperature;

            switch (userState)
            {
                // The temperatures are nullable. A comparison with a null value is false, so a
                // missing operating temperature leaves the user's state unchanged.
                case RiskAssessmentChemicalStateEnum.Liquid:

                    //  Solid if melting temperature is higher or equal than the operating temperature
                    if (meltingTemperature != null && meltingTemperature >= operatingTemperature)
                    {
                        state = RiskAssessmentChemicalStateEnum.Solid;
                        break;
                    }

                    //  Gas if temperature is higher than boiling temperature
                    if (boilingTemperature != null && operatingTemperature > boilingTemperature)
                    {
                        state = RiskAssessmentChemicalStateEnum.Gas;
                        break;
                    }

                    state = userState;
                    break;

                case RiskAssessmentChemicalStateEnum.Solid:

                    //  Gas if operating temperature is higher than the boiling temperature
                    if (boilingTemperature != null && operatingTemperature > boilingTemperature)
                    {
                        state = RiskAssessmentChemicalStateEnum.Gas;
                        break;
                    }

                    //  Liquid if operating temperature is higher than melting temperature
                    if (meltingTemperature != null && operatingTemperature > meltingTemperature)
                    {
                        state = RiskAssessmentChemicalStateEnum.Liquid;
                        break;
                    }

                    state = RiskAssessmentChemicalStateEnum.Solid;
                    break;

                case RiskAssessmentChemicalStateEnum.Gas:

                    //  Solid if melting temperature is higher than the operating temperature
                    if (meltingTemperature != null && meltingTemperature > operatingTemperature)
                    {
                        state = RiskAssessmentChemicalStateEnum.Solid;
                        break;
                    }

                    //  Liquid if boiling temperature is higher than operating temperature
                    if (boilingTemperature > operatingTemperature &&
                        boilingTemperature != null &&
                        operatingTemperature != null)
                    {
                        state = RiskAssessmentChemicalStateEnum.Liquid;
                        break;
                    }

                    state = RiskAssessmentChemicalStateEnum.Gas;
                    break;
            }

            return state;
        }

        /// <summary>
        /// Set state
        /// </summary>
        /// <param name="entity">entity</param>
        /// <param name="state">state</param>
        private void AdoptState(RiskAssessmentForCalculationData entity, RiskAssessmentChemicalStateEnum state)
        {
            // The stored State becomes the enum's description text, which
            // ConvertStateFromStringToEnum reads back on the next calculation.
            entity.State = state.GetLocalizedDescription();

            if (state == RiskAssessmentChemicalStateEnum.Gas)
            {
                entity.Volatility = HIGH_VOLATALITY_INDEX;
            }
        }

        /// <summary>
        /// Determine what calculation table should be used
        /// </summary>
        /// <param name="riskAssessment">cas</param>
        /// <param name="type">calculationTypeEnum</param>
        /// <returns>calculation table</returns>
        private byte[][][][] GetCalculationTableForRiskAssessment(RiskAssessmentForCalculationData riskAssessment, RiskAssessmentCalculationTypeEnum type)
        {
            var state = CalculateChemicalState(riskAssessment);

            // The solid table is used only when the state is solid and the dustiness barrel entry
            // names "solid" as its table, compared in lower case. A solid whose dustiness entry
            // names any other table is rated with the liquid table.
            if (state == RiskAssessmentChemicalStateEnum.Solid &&
                GetBarrelCalculationTable(riskAssessment.Dustiness.ToString(), RiskAssessmentEnums.BarrelsEnum.DustinessBarrel).ToLower() ==
                RiskAssessmentChemicalStateEnum.Solid.GetLocalizedDescription())
            {
                return type == RiskAssessmentCalculationTypeEnum.Obmevan
                           ? _defaultRiskTableForSolidChemicalHealthMode
                           : _userDefinedRiskTableForSolidChemicalHealthMode;
            }

            return type == RiskAssessmentCalculationTypeEnum.Obmevan
                       ? _defaultRiskTableForLiquidChemicalHealthMode
                       : _userDefinedRiskTableForLiquidChemicalHealthMode;
        }

        /// <summary>
        /// Get Barrel calculation value
        /// </summary>
        /// <param name="index">index in barel</param>
        /// <param name="barrel">barrel name</param>
        /// <returns>Barrel calculation table</returns>
        private string GetBarrelCalculationTable(string index, RiskAssessmentEnums.BarrelsEnum barrel)
        {
            // An empty index selects the solid table without touching the barrels.
            if (index == string.Empty)
            {
                return RiskAssessmentChemicalStateEnum.Solid.GetLocalizedDescription();
            }

            var values = _barrels.FirstOrDefault(barr => barr.Key == barrel.GetLocalizedDescription()).Value;
            // The entry is picked by its position in the barrel, while GetBarrelCalculationValue
            // picks by DatabaseValue. The two agree only when positions and database values line
            // up.
            var calculationValue = values.Values.ElementAt(int.Parse(index));

            return calculationValue.Value.TableForCalculation;
        }

        /// <summary>
        /// Get Barrel calculation value
        /// </summary>
        /// <param name="index">index in barel</param>
        /// <param name="barrel">barrel name</param>
        /// <returns>Barrel calculation value</returns>
        private int GetBarrelCalculationValue(string index, RiskAssessmentEnums.BarrelsEnum barrel)
        {
            // -1 is read as the entry with database value 0.
            if (index == "-1")
            {
                index = "0";
            }

            if (index == string.Empty)
            {
                return 0;
            }

            // Barrels are keyed by the barrel enum's localized description. If no key matches,
            // values is null.
            var values = _barrels.FirstOrDefault(barr => barr.Key == barrel.GetLocalizedDescription()).Value;

            // First throws when no entry carries this database value. A non-numeric index throws
            // from int.Parse.
            var calculationValue = values.Values.First(x => x.Value.DatabaseValue == int.Parse(index));

            return calculationValue.Value.CalculationValue;
        }

        /// <summary>
        /// Used to get scale of use value based on chemical state used to calculations
        /// </summary>
        /// <param name="riskAssessment">Risk assessment that we do score calculations</param>
        /// <param name="state">Chemical state found based on paramters</param>
        /// <returns>scale of use value to use.</returns>
        private int GetScaleOfUseCalculationValue(RiskAssessmentForCalculationData riskAssessment, RiskAssessmentChemicalStateEnum state)
        {
            // Solids and liquids or gases use separate scale-of-use barrels, so the same
            // ScaleOfUse number can give different calculation values.
            return state == RiskAssessmentChemicalStateEnum.Solid
                       ? GetBarrelCalculationValue(riskAssessment.ScaleOfUse.ToString(), RiskAssessmentEnums.BarrelsEnum.ScaleOfUseSolidsBarrel)
                       : GetBarrelCalculationValue(riskAssessment.ScaleOfUse.ToString(), RiskAssessmentEnums.BarrelsEnum.ScaleOfUseLiquidsBarrel);
        }

        /// <summary>
        /// Get frequency of chemical use
        /// </summary>
        /// <param name="riskAssessment">Cas with frequency of use details</param>
        /// <returns>Returns calculated frequenct of use</returns>
        private int CalculateCommonFrequency(RiskAssessmentForCalculationData riskAssessment)
        {
            var frequenceOfUseDays = GetBarrelCalculationValue(riskAssessment.FrequencyOfUseDaysBarrel.ToString(), RiskAssessmentEnums.BarrelsEnum.FrequencyOfUseDaysBarrel);
            var frequencyOfUseHours = GetBarrelCalculationValue(riskAssessment.FrequencyOfUseHoursBarrel.ToString(), RiskAssessmentEnums.BarrelsEnum.FrequencyOfUseHoursBarrel);

            // The first index is the days value and the second is the hours value. Both come from
            // barrel calculation values and must stay within the table's bounds.
            return _frequencyOfUseLookUpTable[frequenceOfUseDays][frequencyOfUseHours];
        }

        /// <summary>
        /// Convert the chemical state to RiskAssessmentChemicalStateEnum
        /// </summary>
        /// <param name="state">state</param>
        /// <returns>numeric state</returns>
        private static RiskAssessmentChemicalStateEnum ConvertStateFromStringToEnum(string state)
        {
            // The match is case-sensitive. Any other text, including null, is treated as solid.
            switch (state)
            {
                case "solid":
                    return RiskAssessmentChemicalStateEnum.Solid;
                case "liquid":
                    return RiskAssessmentChemicalStateEnum.Liquid;
                case "gas":
                    return RiskAssessmentChemicalStateEnum.Gas;
                default:
                    return RiskAssessmentChemicalStateEnum.Solid;
            }
        }
    }
}
