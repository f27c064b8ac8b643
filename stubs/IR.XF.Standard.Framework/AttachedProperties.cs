// Stands for IR.XF.Standard.Framework's attached properties: commands on list item taps and on
// view taps, and an animated ProgressBar value.
using System.Windows.Input;
using Xamarin.Forms;

namespace IR.XF.Standard.Framework.AttachedProperties
{
    /// <summary>Runs Command with the tapped item and clears the selection.</summary>
    public static class ListViewItemTappedAttached
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand),
            typeof(ListViewItemTappedAttached), null, propertyChanged: OnCommandChanged);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is ListView listView))
                return;
            listView.ItemTapped -= OnItemTapped;
            if (newValue != null)
                listView.ItemTapped += OnItemTapped;
        }

        private static void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var listView = (ListView)sender;
            var command = GetCommand(listView);
            if (command != null && command.CanExecute(e.Item))
                command.Execute(e.Item);
            listView.SelectedItem = null;
        }
    }

    /// <summary>Adds a tap gesture that runs Command.</summary>
    public static class TappedGestureAttached
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand),
            typeof(TappedGestureAttached), null, propertyChanged: OnCommandChanged);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
                return;
            var gesture = FindGesture(view);
            if (gesture == null)
            {
                gesture = new TapGestureRecognizer { ClassId = nameof(TappedGestureAttached) };
                view.GestureRecognizers.Add(gesture);
            }
            gesture.Command = (ICommand)newValue;
        }

        private static TapGestureRecognizer FindGesture(View view)
        {
            foreach (var g in view.GestureRecognizers)
                if (g is TapGestureRecognizer tap && tap.ClassId == nameof(TappedGestureAttached))
                    return tap;
            return null;
        }
    }

    /// <summary>Animates ProgressBar.Progress to AnimatedProgress over AnimatedProgressAnimationTime ms.</summary>
    public static class AnimatedProgressBarAttached
    {
        public static readonly BindableProperty AnimatedProgressProperty = BindableProperty.CreateAttached("AnimatedProgress", typeof(double),
            typeof(AnimatedProgressBarAttached), 0.0, propertyChanged: OnProgressChanged);

        public static readonly BindableProperty AnimatedProgressAnimationTimeProperty = BindableProperty.CreateAttached("AnimatedProgressAnimationTime",
            typeof(int), typeof(AnimatedProgressBarAttached), 800);

        public static readonly BindableProperty AnimatedProgressEasingProperty = BindableProperty.CreateAttached("AnimatedProgressEasing",
            typeof(Easing), typeof(AnimatedProgressBarAttached), Easing.Linear);

        public static double GetAnimatedProgress(BindableObject view) => (double)view.GetValue(AnimatedProgressProperty);

        public static void SetAnimatedProgress(BindableObject view, double value) => view.SetValue(AnimatedProgressProperty, value);

        public static int GetAnimatedProgressAnimationTime(BindableObject view) => (int)view.GetValue(AnimatedProgressAnimationTimeProperty);

        public static void SetAnimatedProgressAnimationTime(BindableObject view, int value) => view.SetValue(AnimatedProgressAnimationTimeProperty, value);

        public static Easing GetAnimatedProgressEasing(BindableObject view) => (Easing)view.GetValue(AnimatedProgressEasingProperty);

        public static void SetAnimatedProgressEasing(BindableObject view, Easing value) => view.SetValue(AnimatedProgressEasingProperty, value);

        private static void OnProgressChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ProgressBar bar)
                bar.ProgressTo((double)newValue, (uint)GetAnimatedProgressAnimationTime(bar), GetAnimatedProgressEasing(bar));
        }
    }
}
