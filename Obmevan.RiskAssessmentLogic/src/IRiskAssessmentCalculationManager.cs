using System.Collections.Generic;

using Obmevan.RiskAssessmentLogic.Entities;

namespace Obmevan.RiskAssessmentLogic
{
    /// <summary>
    /// Allows to calculate risk assessment values.
    /// </summary>
    public interface IRiskAssessmentCalculationManager
    {
        /// <summary>
        /// Used to initialize prerequisites to execute calculations.
        /// </summary>
        /// <param name="initializationData">Initialization data, used to initialize dependencies</param>
        void Initialize(RiskAssessmentCalculationManagerInitData initializationData);

        /// <summary>
        /// Calculate risk assessment values
        /// </summary>
        /// <param name="calculationData">Given calculations data to calculate</param>
        /// <returns>Calculated risk assessment values</returns>
        RiskAssessmentCalculatedData Calculate(RiskAssessmentForCalculationData calculationData);

        /// <summary>
        /// Calculate risk assessment values for given data
        /// </summary>
        /// <param name="calculationData">Given calculations data to calculate</param>
        /// <returns>Calculated risk assessment values</returns>
        IEnumerable<RiskAssessmentCalculatedData> Calculate(IEnumerable<RiskAssessmentForCalculationData> calculationData);
    }
}
