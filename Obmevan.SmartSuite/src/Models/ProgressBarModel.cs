namespace Obmevan.SmartSuite.Models
{
    /// <summary>
    /// What the synchronization progress bar shows: Progress from 0 to 1, the percent and a text.
    /// </summary>
    public class ProgressBarModel : BaseModel
    {
        private double _progress;
        private string _description;

        public double Progress
        {
            get => _progress;
            private set { _progress = value; OnPropertyChanged(); OnPropertyChanged(nameof(ProgressPercent)); }
        }

        public int ProgressPercent => (int)(Progress * 100);

        public string Description
        {
            get => _description;
            private set { _description = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Takes the percent and text the synchronization reports.
        /// </summary>
        public void Update(int percent, string description)
        {
            Progress = percent / 100d;
            Description = description;
        }
    }
}
