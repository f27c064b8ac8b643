using System;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Controls.Items
{
    /// <summary>
    /// Base of the side-menu rows; a tap on the view given to AddTapHandler raises ItemClicked
    /// with the row's MenuItem.
    /// </summary>
    public class BaseMasterPageMenuItem : ContentView
    {
        public EventHandler<MenuItem> ItemClicked;

        protected void AddTapHandler(View view)
        {
            view.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => ItemClicked?.Invoke(this, BindingContext as MenuItem))
            });
        }
    }

    /// <summary>
    /// Side-menu row of a message entry (sync, settings): its icon and title.
    /// </summary>
    public class MasterPageMenuItem : BaseMasterPageMenuItem
    {
        public MasterPageMenuItem()
        {
            var icon = new Image { Margin = new Thickness(15, 0, 0, 0), VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(Image.SourceProperty, nameof(MenuItem.IconSource));
            var label = new Label { Margin = new Thickness(15, 0, 0, 0), VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, nameof(MenuItem.Title));
            var layout = new StackLayout { HeightRequest = 50, Orientation = StackOrientation.Horizontal, Children = { icon, label } };
            Content = layout;
            AddTapHandler(layout);
        }
    }
}
