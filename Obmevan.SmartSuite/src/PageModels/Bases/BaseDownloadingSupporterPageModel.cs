/*
 * Collects materials, their ids, their folders and risk assessment report requests, for use by
 * page models that download in bulk. GetCollectionOfmaterialModels is the shared source: it
 * queries the chemical manager with bounds 0 and 100000 and an empty string, maps the results to
 * MaterialModel, and returns null when nothing comes back. GetListOfMaterials, GetAllMaterialIds
 * and GetListOfFolders all build on it and turn that null into empty results.
 * GetAllRiskReportRequests uses a single, never-shown ChemicalRiskAssessmentPageModel to turn each
 * risk assessment record into a report request. It keeps only the requests the user is allowed to
 * get.
 */
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment.Report;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.Models;
using IR.XF.Standard.Framework.Collections;
using IR.XF.Standard.Framework.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Obmevan.SmartSuite.PageModels.Bases
{
    public class BaseDownloadingSupporterPageModel : FormBasedViewModel
    {
        protected readonly IChemicalManager _chemicalManager;
        protected readonly ISettingsManager _settingsManager;
        protected readonly ILocalStorage _localStorage;
        protected readonly SL.IServiceClient _serviceClient;
        protected readonly IRiskAssessmentManager _riskAssessmentManager;
        protected readonly IDownloadAllDocumentsManager _downloadAllDocumentsManager;

        public BaseDownloadingSupporterPageModel(IChemicalManager chemicalManager, ISettingsManager settingsManager,
            ILocalStorage localStorage, SL.IServiceClient serviceClient, IRiskAssessmentManager riskAssessmentManager, IDownloadAllDocumentsManager downloadAllDocumentsManager)
        {
            this._chemicalManager = chemicalManager;
            this._settingsManager = settingsManager;
            this._localStorage = localStorage;
            this._serviceClient = serviceClient;
            this._riskAssessmentManager = riskAssessmentManager;
            this._downloadAllDocumentsManager = downloadAllDocumentsManager;
        }

        /// <summary>
        /// A null collection yields an empty list, because `i &lt; null?.Count` is false and the
        /// loop never runs.
        /// </summary>
        protected async Task<List<Material>> GetListOfMaterials()
        {
            List<Material >tempList = new List<Material>();
            var tempFilteredChemicalsList = await GetCollectionOfmaterialModels();

            for (int i = 0; i < tempFilteredChemicalsList?.Count; i++)
            {
                tempList.Add(tempFilteredChemicalsList[i].Material);
            }

            return tempList;
        }

        /// <summary>
        /// Returns two parallel lists: index i of Item1 holds the folders of the material whose id
        /// is at index i of Item2. For example, materials 5 and 9 give [folders(5), folders(9)] and
        /// [5, 9]. With specificModel, only that model is queried. Folder lookups run one at a
        /// time, in order.
        /// </summary>
        protected async Task<Tuple<List<List<Folder>>, List<long>>> GetListOfFolders(MaterialModel specificModel = null)
        {
            List<List<Folder>> tempListOfFoldersLists = new List<List<Folder>>();
            List<long> tempListOfMaterialId = new List<long>();
            // Starts as an empty collection so specificModel can be added to it. In the other
            // branch it is replaced, possibly by null, which the `?.Count` loop tolerates.
            var tempFilteredChemicalsList = new ObservableRangeCollection<MaterialModel>();

            if (specificModel == null)
            {
                tempFilteredChemicalsList = await GetCollectionOfmaterialModels();
            }
            else
            {
                tempFilteredChemicalsList.Add(specificModel);
            }

            for (int i = 0; i < tempFilteredChemicalsList?.Count; i++)
            {
                var singleFolderList = await _chemicalManager.GetFoldersByMaterialIdAsync(tempFilteredChemicalsList[i].Material.MaterialId);

                // Each result is copied into a new List so the returned lists don't share the
                // manager's collection.
                tempListOfFoldersLists.Add(new List<Folder>(singleFolderList));

                tempListOfMaterialId.Add(tempFilteredChemicalsList[i].Material.MaterialId);
            }


            return new Tuple<List<List<Folder>>, List<long>>(tempListOfFoldersLists, tempListOfMaterialId);
        }

        /// <summary>
        /// Returns an empty list, never null, when there are no materials.
        /// </summary>
        protected async Task<List<long>> GetAllMaterialIds()
        {
            var tempFilteredChemicalsList = await GetListOfMaterials();

            List<long> tempIdList = new List<long>();

            if (tempFilteredChemicalsList != null)
            {
                for (int i = 0; i < tempFilteredChemicalsList.Count; i++)
                {
                    tempIdList.Add(tempFilteredChemicalsList[i].MaterialId);
                }
            }
            return tempIdList;
        }



        protected async Task<ObservableRangeCollection<MaterialModel>> GetCollectionOfmaterialModels()
        {
            // Results are capped by the 100000 bound passed here.
            var searchedChemicals = await _chemicalManager.FilterMaterialsAsync(0, 100000, string.Empty);

            // Returns null rather than an empty collection when HasAny is false, so every caller
            // must cope with null.
            if (ListUtils.HasAny(searchedChemicals))
            {

                // mapper comes from the base class; each MaterialModelDTO maps to one
                // MaterialModel in the same order.
                return new ObservableRangeCollection<MaterialModel>(mapper.Map<IEnumerable<Core.Models.MaterialModelDTO>, IEnumerable<MaterialModel>>(searchedChemicals));
            }

            return null;
        }

        /// <summary>
        /// With no model, it builds requests for every material that has risk assessment data;
        /// otherwise it builds one for the given model only. A request is always generated, but it
        /// is kept only when IsUserCanGetRAReport is true afterwards.
        /// </summary>
        protected async Task<List<RiskAssessmentReportRequest>> GetAllRiskReportRequests(MaterialModel materialModel = null)
        {
            var tempRiskRequestsList = new List<RiskAssessmentReportRequest>();

            // One helper instance built from this class's managers is reused for all records; it
            // is never pushed as a page.
            var tempChemicalRiskPageObject = new ChemicalRiskAssessmentPageModel(_chemicalManager, _riskAssessmentManager, _settingsManager, _localStorage);

            if (materialModel == null)
            {
                var riskReports = await _chemicalManager.SearchRiskAssessmentMaterialsByNameAsync(0, 100000, string.Empty);
                // Only models whose RiskAssessmentData is non-null reach the loop, in the order
                // the search returned them.
                var allRiskData = GetAllRiskReportsFromMaterials(riskReports.Select(i => new MaterialModel(i)).Where(x => x.RiskAssessmentData != null).ToArray());
                for (int i = 0; i < allRiskData.Count; i++)
                {
                    // Reinitialising the helper for each record sets its state, so
                    // GenerateRequestForReport and the permission check reflect that record.
                    await tempChemicalRiskPageObject.InitializeDataExternally(allRiskData[i]);

                    var request = tempChemicalRiskPageObject.GenerateRequestForReport();

                    if (tempChemicalRiskPageObject.IsUserCanGetRAReport)
                    {
                        tempRiskRequestsList.Add(request);
                    }
                }
            }
            else
            {
                await tempChemicalRiskPageObject.InitializeDataExternally(materialModel.RiskAssessmentData);

                var request = tempChemicalRiskPageObject.GenerateRequestForReport();

                if (tempChemicalRiskPageObject.IsUserCanGetRAReport)
                {
                    tempRiskRequestsList.Add(request);
                }
            }
                
            return tempRiskRequestsList;
        }

        /// <summary>
        /// Keeps input order and skips models without risk assessment data; an empty array gives an
        /// empty list.
        /// </summary>
        protected List<RiskAssessmentData> GetAllRiskReportsFromMaterials(MaterialModel[] models)
        {
            List<RiskAssessmentData> tmpList = new List<RiskAssessmentData>();

            for (int i = 0; i < models.Length; i++)
            {
                if (models[i].RiskAssessmentData != null)
                {
                    tmpList.Add(models[i].RiskAssessmentData);
                }
            }

            return tmpList;
        }
    }
}
