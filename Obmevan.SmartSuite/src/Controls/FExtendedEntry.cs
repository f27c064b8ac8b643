/*
 * Extends the XLabs extended entry with bindable state for validation, border colour, left and
 * right padding and the return-key type, all bound two-way by default. Each CLR property reads and
 * writes its own BindableProperty, so bindings and code share one stored value. Turning
 * unobtrusive validation on runs a static change callback that notifies whoever has set
 * OnUnobstrusiveValidationEnabled. Completed is raised only when outside code calls
 * InvokeCompleted.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using static Xamarin.Forms.Application;
using static Xamarin.Forms.BindableProperty;
using static XLabs.Forms.Controls.ExtendedEntry;

namespace Obmevan.SmartSuite.Controls
{
    public class FExtendedEntry : XLabs.Forms.Controls.ExtendedEntry
    {
        /// <summary>
        /// The return key this entry asks for; ReturnKeyTypeProperty defaults to Done.
        /// </summary>
        public enum ReturnKeyTypes
        {
            Go,
            Next,
            Done
        }

        /// <summary>
        /// Starts true, so an entry counts as valid until something sets it false; a two-way
        /// binding lets a view model both read and write it.
        /// </summary>
        public static readonly BindableProperty IsTextValidProperty = BindableProperty.Create("IsTextValid",
        typeof(bool), typeof(FExtendedEntry), true, BindingMode.TwoWay);

        public static readonly BindableProperty IsUnobstrusiveValidationEnabledProperty = BindableProperty.Create("IsUnobstrusiveValidationEnabled",
        typeof(bool), typeof(FExtendedEntry), false, BindingMode.TwoWay, propertyChanged: IsUnobstrusiveValidationPropertyChanged);
        /// <summary>
        /// A plain public delegate field, not an event, so assigning it with = replaces any earlier
        /// handler and code outside the class can invoke it.
        /// </summary>
        public EventHandler OnUnobstrusiveValidationEnabled;
        public event EventHandler Completed;

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor",
        typeof(Color), typeof(FExtendedEntry), Color.Transparent, BindingMode.TwoWay);

        public static readonly BindableProperty PaddingLeftProperty = BindableProperty.Create("PaddingLeft",
        typeof(float), typeof(FExtendedEntry), 5f, BindingMode.TwoWay);

        public static readonly BindableProperty PaddingRightProperty = BindableProperty.Create("PaddingRight",
        typeof(float), typeof(FExtendedEntry), 5f, BindingMode.TwoWay);

        public static readonly BindableProperty ReturnKeyTypeProperty = BindableProperty.Create("ReturnKeyType",
        typeof(ReturnKeyTypes), typeof(FExtendedEntry), ReturnKeyTypes.Done, BindingMode.TwoWay);

        /// <summary>
        /// Passes null rather than EventArgs.Empty as the arguments, so handlers must not
        /// dereference e; with no subscribers nothing happens.
        /// </summary>
        public void InvokeCompleted()
        {
            if (Completed != null)
            {
                Completed(this, null);
            }
        }

        /// <summary>
        /// Xamarin.Forms calls this only when the stored value really changes, and it acts only on
        /// a change to true: switching back to false notifies no one.
        /// </summary>
        private static void IsUnobstrusiveValidationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)newValue)
            {
                FExtendedEntry senderView = (FExtendedEntry)bindable;

                senderView.OnUnobstrusiveValidationEnabled?.Invoke(senderView, EventArgs.Empty);
            }
        }

        public bool IsUnobstrusiveValidationEnabled
        {
            get { return (bool)GetValue(IsUnobstrusiveValidationEnabledProperty); }
            set
            {
                // Each setter returns early on an equal value, so writing the current value again
                // raises no notification.
                if (IsUnobstrusiveValidationEnabled == value)
                    return;

                SetValue(IsUnobstrusiveValidationEnabledProperty, value);
                OnPropertyChanged("IsUnobstrusiveValidationEnabled");
            }
        }

        public bool IsTextValid
        {
            get { return (bool)GetValue(IsTextValidProperty); }
            set
            {
                if (IsTextValid == value)
                    return;

                SetValue(IsTextValidProperty, value);
                OnPropertyChanged("IsTextValid");
            }
        }

        public Color BorderColor
        {

            get { return (Color)GetValue(BorderColorProperty); }
            set
            {
                // Color is a struct, so the default comparer checks its component values, not
                // identity.
                if (EqualityComparer<Color>.Default.Equals(BorderColor, value))
                    return;

                SetValue(BorderColorProperty, value);
                OnPropertyChanged("BorderColor");
            }
        }


        public float PaddingLeft
        {
            get { return (float)GetValue(PaddingLeftProperty); }
            set
            {
                // Exact float comparison: setting 5f when the value is already 5f is skipped, but
                // any tiny difference counts as a change.
                if (PaddingLeft == value)
                    return;

                SetValue(PaddingLeftProperty, value);
                OnPropertyChanged("PaddingLeft");
            }
        }

        public float PaddingRight
        {
            get { return (float)GetValue(PaddingRightProperty); }
            set
            {
                if (PaddingRight == value)
                    return;

                SetValue(PaddingRightProperty, value);
                OnPropertyChanged("PaddingRight");
            }
        }

        public ReturnKeyTypes ReturnKeyType
        {
            get { return (ReturnKeyTypes)GetValue(ReturnKeyTypeProperty); }
            set
            {
                if (ReturnKeyType == value)
                    return;

                SetValue(ReturnKeyTypeProperty, value);
                OnPropertyChanged("ReturnKeyType");
            }
        }

    }
}
