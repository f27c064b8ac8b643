/*
 * Chooses, for each list row, which cell type renders it by testing the row's model type and, for
 * materials, whether RiskAssessmentData is set. Each selector builds its DataTemplates once, in
 * fields or as settable properties, and returns those same instances on every call, so a list view
 * with RecycleElementAndDataTemplate caching can reuse one cell per template. An item matching no
 * test, null included, falls to the last choice.
 */
using Obmevan.SmartSuite.Controls.Cells;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Models;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls.Templates
{
    /// <summary>
    /// Folder tree rows: up-level, folder, risk assessment or chemical.
    /// </summary>
    public class ChemicalsTreeTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _parentLevel = new DataTemplate(typeof(ParentLevelCell));
        private readonly DataTemplate _folder = new DataTemplate(typeof(FolderCell));
        private readonly DataTemplate _riskAssessment = new DataTemplate(typeof(SimpleRiskAssessmentCell));
        private readonly DataTemplate _chemical = new DataTemplate(typeof(ChemicalCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Cases are tried in order and the first match wins: a MaterialModel without
            // RiskAssessmentData, or any other item, gets the plain chemical cell.
            switch (item)
            {
                case ParentLevelModel _:
                    return _parentLevel;
                case FolderModel _:
                    return _folder;
                case MaterialModel material when material.RiskAssessmentData != null:
                    return _riskAssessment;
                default:
                    return _chemical;
            }
        }
    }

    /// <summary>
    /// Home page search rows: risk assessment or chemical.
    /// </summary>
    public class CobraMaterialTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _riskAssessment = new DataTemplate(typeof(RiskAssessmentCell));
        private readonly DataTemplate _chemical = new DataTemplate(typeof(ChemicalCell));

        /// <summary>
        /// Uses RiskAssessmentCell rather than the tree's SimpleRiskAssessmentCell; null items and
        /// non-materials get the chemical cell.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            item is MaterialModel material && material.RiskAssessmentData != null ? _riskAssessment : _chemical;
    }

    /// <summary>
    /// Manifest rows: folder or chemical.
    /// </summary>
    public class FolderTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate _folder = new DataTemplate(typeof(SimpleFolderCell));
        private readonly DataTemplate _chemical = new DataTemplate(typeof(SimpleChemicalCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => item is Folder ? _folder : _chemical;
    }

    /// <summary>
    /// Smart V filter rows: document, or country/language/vendor.
    /// </summary>
    public class SmartVFilterSelector : DataTemplateSelector
    {
        public DataTemplate CountryLanguageVendorTemplate { get; set; }

        public DataTemplate PDFDocumentTemplate { get; set; }

        /// <summary>
        /// Both templates come from whoever sets these properties; an unset one makes this return
        /// null for its rows.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
            item is SmartVFilterPDFModel ? PDFDocumentTemplate : CountryLanguageVendorTemplate;
    }
}
