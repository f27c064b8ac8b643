using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.RiskAssessment;

namespace Obmevan.SmartSuite.Models
{
    /// <summary>
    /// A chemical row: a material (mapped from a material DTO) or a risk assessment of one.
    /// </summary>
    public class MaterialModel : BaseModel
    {
        private Material _material;
        private RiskAssessmentData _riskAssessmentData;
        private int? _hazardRating;
        private bool _isDocumentDataDownloaded;

        public MaterialModel()
        {
        }

        /// <summary>
        /// Row of a risk assessment; the material and hazard rating come from it.
        /// </summary>
        public MaterialModel(RiskAssessmentData riskAssessmentData)
        {
            _riskAssessmentData = riskAssessmentData;
            _material = new Material { MaterialId = riskAssessmentData.MaterialId ?? 0, Name = riskAssessmentData.ChemicalName };
            _hazardRating = riskAssessmentData.HazardRating;
        }

        public Material Material
        {
            get => _material;
            set
            {
                _material = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(MaterialName));
            }
        }

        public RiskAssessmentData RiskAssessmentData
        {
            get => _riskAssessmentData;
            set
            {
                _riskAssessmentData = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(MaterialName));
            }
        }

        public int? HazardRating
        {
            get => _hazardRating;
            set
            {
                _hazardRating = value;
                OnPropertyChanged();
            }
        }

        public bool IsDocumentDataDownloaded
        {
            get => _isDocumentDataDownloaded;
            set
            {
                if (_isDocumentDataDownloaded == value)
                    return;
                _isDocumentDataDownloaded = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The assessed chemical's name for a risk assessment row, else the material's name.
        /// </summary>
        public string MaterialName => RiskAssessmentData?.ChemicalName ?? Material?.Name;
    }
}
