/*
 * Wraps one RiskAssessmentRequest in an outer object, under a property of the same name.
 */
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;

namespace Obmevan.Mobile.SmartSuite.Api.DataContracts.RiskAssessment
{
    /// <summary>Request DTO</summary>
    public class RiskAssessmentRequestDTO
    {
        public RiskAssessmentRequest RiskAssessmentRequest { get; set; }
    }
}
