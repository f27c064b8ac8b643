// Stands for IR.XF.Standard.Framework's StateContainer: shows the content of the condition whose
// Is value matches the bound State.
using System.Collections.Generic;
using Xamarin.Forms;

namespace IR.XF.Standard.Framework.Controls.State
{
    [ContentProperty(nameof(Content))]
    public class StateCondition : View
    {
        public object Is { get; set; }

        public View Content { get; set; }
    }

    [ContentProperty(nameof(Conditions))]
    public class StateContainer : ContentView
    {
        public static readonly BindableProperty StateProperty = BindableProperty.Create(nameof(State), typeof(object), typeof(StateContainer),
            propertyChanged: (b, o, n) => ((StateContainer)b).ChooseStateProperty(n));

        public List<StateCondition> Conditions { get; set; } = new List<StateCondition>();

        public object State
        {
            get => GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        /// <summary>Compares by text, so an enum state matches an Is written in XAML.</summary>
        private void ChooseStateProperty(object newValue)
        {
            foreach (var condition in Conditions)
            {
                if (condition.Is?.ToString() == newValue?.ToString())
                {
                    Content = condition.Content;
                    return;
                }
            }
            Content = null;
        }
    }
}
