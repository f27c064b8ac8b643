/*
 * Declares a single call that sets the toolbar colour from a Xamarin.Forms Color.
 */
using Xamarin.Forms;

namespace Obmevan.SMA.Services
{
    public interface IToolbarColorService
    {
        void SetToolBarColor(Color color);
    }
}
