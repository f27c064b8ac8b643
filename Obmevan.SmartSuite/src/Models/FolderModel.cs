/*
 * Pairs a Folder entity with its subfolder and material counts for data binding. Each setter
 * raises OnPropertyChanged from BaseModel, but only when the value really changes. IsEmptyFolder
 * is computed from the two counts, so it is refreshed whenever either count changes.
 */
using Obmevan.SmartSuite.Core.Entities;
using System;

namespace Obmevan.SmartSuite.Models
{
    public class FolderModel : BaseModel
    {
        private Folder _folder;
        private long _subFoldersCount;
        private long _materialsCount;

        public Folder Folder
        {
            get => _folder;

            set
            {
                if (Equals(_folder, value))
                {
                    return;
                }

                _folder = value;
                OnPropertyChanged(nameof(Folder));
            }
        }

        public long SubFoldersCount
        {
            get => _subFoldersCount;

            set
            {
                if (_subFoldersCount == value)
                {
                    return;
                }

                _subFoldersCount = value;
                // IsEmptyFolder has no setter of its own, so this count setter raises its
                // notification too; without it, a bound empty-state view would keep showing the
                // old answer.
                OnPropertyChanged(nameof(IsEmptyFolder));
                OnPropertyChanged(nameof(SubFoldersCount));
            }
        }

        public long MaterialsCount
        {
            get => _materialsCount;

            set
            {
                if (_materialsCount == value)
                {
                    return;
                }

                _materialsCount = value;
                OnPropertyChanged(nameof(IsEmptyFolder));
                OnPropertyChanged(nameof(MaterialsCount));
            }
        }

        public Boolean IsEmptyFolder
        {
            get
            {
                // True only when both counts are zero. For example, 0 subfolders and 3 materials
                // gives false, and 0 and 0 gives true.
                return (SubFoldersCount == 0 && MaterialsCount == 0) ? true : false;
            }
        }

        public FolderModel() { }

        public FolderModel(Folder folder, long subFoldersCount, long materialsCount)
        {
            // The constructor assigns through the setters, so any value that differs from the
            // default raises its notifications. A count of 0 matches the default and returns
            // early.
            Folder = folder;
            SubFoldersCount = subFoldersCount;
            MaterialsCount = materialsCount;
        }
    }
}
