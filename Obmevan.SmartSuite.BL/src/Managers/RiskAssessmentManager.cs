/*
 * Reads risk assessment data and reports through two sources: a remote service client for reports
 * and saving, and local storage for init data, domain info, controls, tasks and stored
 * assessments. Report calls receive a stream from the service, and ReadBytesFromStream copies it
 * into a byte array. Saving is two-step: the service returns a new id, and only a valid id is then
 * written to local storage along with the assessment data. AutoMapper turns stored records into
 * domain objects.
 */
using AutoMapper;
using Obmevan.RiskAssessmentLogic;
using Obmevan.RiskAssessmentLogic.Entities;
using Obmevan.RiskAssessmentLogic.Tasks;
using Obmevan.SmartSuite.Core.Constants;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Entities.Tasks;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Database.Schema.RiskAssessment;
using Obmevan.SmartSuite.SL;
using Obmevan.SmartSuite.SL.Enums;
using Obmevan.SmartSuite.SL.Responses;
using IR.XF.Standard.Framework.Interfaces.Logger;
using IR.XF.Standard.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Exception= System.Exception;

namespace Obmevan.SmartSuite.BL.Managers
{
    public class RiskAssessmentManager : IRiskAssessmentManager
    {
        private readonly IServiceClient _serviceClient;
        private readonly ILocalStorage _localStorage;
        /// <summary>
        /// Resolved through the Xamarin DependencyService when the instance is created, so a log
        /// manager must be registered before construction; only SaveRiskAssessment writes to it.
        /// </summary>
        private readonly ILogger _log = DependencyService.Get<ILogManager>().GetLog();
        public RiskAssessmentManager(ILocalStorage localStorage, IServiceClient serviceClient)
        {
            _localStorage = localStorage;
            _serviceClient = serviceClient;
        }

        public async Task<byte[]> GetReport(RiskAssessmentReportRequest request)
        {
            var result = await _serviceClient.GetRiskAssessmantReport(request);
            return ReadBytesFromStream(result);
        }

        public async Task InitializeNumberOfClientsAsync(int numberOfClients)
        {
            await _serviceClient.InitializeNumberOfClientsAsync(numberOfClients);
        }

        public async Task<byte[]> GetAllRiskReportsByMultipleClients(RiskAssessmentReportRequest request, int indexOfGroup)
        {
            var stream = await _serviceClient.GetRiskAssessmentReportByMultipleClients(request, indexOfGroup);

            if (stream != null)
            {
                return ReadBytesFromStream(stream);
            }

            // A null stream from the service gives an empty array rather than null, so callers can
            // check Length alone.
            return new byte[0];
        }
        public async Task<RiskAssessmentCalculationManagerInitData> GetRiskAssessmentInitData()
        {
            var entity = await _localStorage.GetRiskAssessmentInitData();
            var controls = await _localStorage.GetControlsListAsync();
            // The stored entity is mapped first, and Convert then combines it with the stored
            // controls list into the calculation input.
            return RiskAssessmentInitData.Convert(Mapper.Map<RiskAssessmentInitData>(entity), controls);
        }

        public async Task<RiskAssessmentDomainInfo> GetRiskAssessmentDomainInfo()
        {
            var domainInfo = await _localStorage.GetRiskAssessmentDomainInfo();
            if (domainInfo == null)
            {
                // With nothing stored, a default instance is returned, so callers never receive
                // null here.
                return new RiskAssessmentDomainInfo();
            }
            return new RiskAssessmentDomainInfo
            {
                DataUsageMode = domainInfo.DataUsageMode,
                CalculationLogic = domainInfo.CalculationLogic
            };
        }

        public async Task<int> SaveRiskAssessment(SaveRiskAssessmentRequest riskAssessment, RiskAssessmentData data)
        {

            // The pattern match also fails on null or on any other response type, and that path
            // returns -1 without logging.
            if (await _serviceClient.SaveRiskAssessment(riskAssessment) is GeneralResponse<object> response)
            {
                // Result is boxed, so only these three integer types count as an id; anything
                // else, such as an error text, is logged and gives -1.
                if (response.Result is int || response.Result is long || response.Result is short)
                {
                    // A long above int.MaxValue makes Convert.ToInt32 throw OverflowException.
                    var id = Convert.ToInt32(response.Result);
                    if (id < 1)
                    {
                        return -1;
                    }

                    // The value returned is whatever local storage returns for the update, not the
                    // service id itself.
                    return await _localStorage.UpdateRiskAssessmentDataAndId(id, data);
                }


                _log.Error($"Error occurred during saving RA : '{response.Result}");
                return -1;
            }

            return -1;
        }

        public async Task<List<Control>> GetRiskAssessmentControls()
        {
            var controls = await _localStorage.GetControlsListAsync();
            // Null from storage passes through as null; otherwise the highest Level comes first.
            return controls?.OrderByDescending(x => x.Level).ToList();
        }

        public async Task<List<NewTask>> GetRiskAssessmentTasks()
        {
            var items = await _localStorage.GetTasksListAsync();
            // Example: Id 3 "A", Id 1 "User defined", Id 2 "B" comes out as B, A, then "User
            // defined". Other tasks are sorted by Id and user-defined ones go last.
            var userDefinedTasks = items.Where(x => x.Name == "User defined");
            var orderedList = new List<Database.Schema.Tasks.NewTaskScheme>();
            orderedList.AddRange(items.Where(x => x.Name != "User defined").OrderBy(x => x.Id));
            if (userDefinedTasks.Any())
            {
               // All these items share one name, so the stable OrderBy keeps them in storage
               // order.
               orderedList.AddRange(userDefinedTasks.OrderBy(x => x.Name));
            }

            return Mapper.Map<List<NewTask>>(orderedList);
        }

        private byte[] ReadBytesFromStream(System.IO.Stream input)
        {
            // The 1 MiB buffer is reused on each pass. Reading starts at the stream's current
            // position and stops when Read returns 0. The input stream is not disposed here.
            var buffer = new byte[1024 * 1024];
            using (var ms = new System.IO.MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }

        public async Task<RiskAssessmentData> GetRiskAssessmentDataById(long id)
        {
            var serviceResult = await _localStorage.GetRiskAssessmentDataById(id);
            // Looks up the stored record by id and maps it into the domain type.
            return Mapper.Map<RiskAssessmentData>(serviceResult);
        }
    }
}
