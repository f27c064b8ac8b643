/*
 * Declares the calls for risk assessment reports, the data a calculation starts from, domain info,
 * controls, tasks and saving an assessment.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Tasks;

namespace Obmevan.SmartSuite.Core.Interfaces
{
    /// <summary>
    /// Risk assessment data, reports and saving.
    /// </summary>
    public interface IRiskAssessmentManager
    {
        /// <summary>
        /// Returns the report as raw bytes.
        /// </summary>
        Task<byte[]> GetReport(RiskAssessmentReportRequest request);
        Task InitializeNumberOfClientsAsync(int numberOfClients);
        /// <summary>
        /// indexOfGroup picks which group of the multi-client download this request belongs to.
        /// </summary>
        Task<byte[]> GetAllRiskReportsByMultipleClients(RiskAssessmentReportRequest request, int indexOfGroup);
        Task<RiskAssessmentCalculationManagerInitData> GetRiskAssessmentInitData();
        Task<RiskAssessmentDomainInfo> GetRiskAssessmentDomainInfo();
        /// <summary>
        /// Takes both the save request and the assessment data, and returns an int result.
        /// </summary>
        Task<int> SaveRiskAssessment(SaveRiskAssessmentRequest riskAssessment, RiskAssessmentData data);
        Task<List<Control>> GetRiskAssessmentControls();
        Task<List<NewTask>> GetRiskAssessmentTasks();
        Task<RiskAssessmentData> GetRiskAssessmentDataById(long id);
    }
}
