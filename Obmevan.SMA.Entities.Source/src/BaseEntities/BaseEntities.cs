using System.Collections.Generic;
using System.ComponentModel;

namespace Obmevan.SMA.Entities.Source.BaseEntities
{
    /// <summary>
    /// An id and a display name, as lookups (users, owners) come from the server.
    /// </summary>
    public class Item
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The owners a folder allows, and the owner set for special containers in it.
    /// </summary>
    public class OwnersByFolder
    {
        public int FolderId { get; set; }

        public int? SpecialContainerOwnerId { get; set; }

        public List<Item> ListOfOwners { get; set; }
    }

    /// <summary>
    /// One page of server rows.
    /// </summary>
    public class ListResult<T>
    {
        public List<T> Rows { get; set; }
    }

    /// <summary>
    /// Base for bindable entities; raises PropertyChanged for the given name.
    /// </summary>
    public class BaseNotifyObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
