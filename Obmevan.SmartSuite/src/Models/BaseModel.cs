using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Obmevan.SmartSuite.Models
{
    /// <summary>
    /// Base of the bindable list models: raises PropertyChanged for the calling member.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
