/*
 * Keeps one row of a choice list whose chosen state can change while its item and caption stay
 * fixed. The generic subclass hides Item with a typed version that casts the stored object back to
 * T.
 */
namespace Obmevan.SmartSuite.Models
{
    /// <summary>
    /// A row of a single/multi choice list: the item, its caption and whether it is chosen.
    /// </summary>
    public class SelectableItemModel : BaseModel
    {
        private bool _isSelected;

        public SelectableItemModel(object item, string caption, bool selected)
        {
            Item = item;
            Caption = caption;
            // The field is set directly, so building a row raises no PropertyChanged.
            _isSelected = selected;
        }

        public object Item { get; }

        public string Caption { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Setting the value it already has raises nothing, so a binding that writes back
                // the current state causes no extra notification.
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }

    public class SelectableItemModel<T> : SelectableItemModel
    {
        public SelectableItemModel(T item, string caption, bool selected) : base(item, caption, selected)
        {
        }

        public new T Item => (T)base.Item;
    }
}
