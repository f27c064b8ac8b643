/*
 * Loads one folder, its direct subfolders and its chemicals through the chemical manager, and
 * shows them as a single list titled with the folder's name. Subfolders come first and chemicals
 * after them.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Lists what a folder holds, its subfolders and then its chemicals; without a folder, the root.
    /// </summary>
    public class ManifestPageModel : BasePageModel
    {
        private readonly IChemicalManager _chemicalManager;
        private string _title;
        private List<object> _itemsList;

        public ManifestPageModel(IChemicalManager chemicalManager)
        {
            _chemicalManager = chemicalManager;
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public List<object> ItemsList
        {
            get => _itemsList;
            set
            {
                _itemsList = value;
                RaisePropertyChanged(nameof(ItemsList));
            }
        }

        /// <summary>
        /// Because Init is async void, it returns before loading ends; Title and ItemsList are set
        /// only once the lookups have finished.
        /// </summary>
        public override async void Init(object initData)
        {
            // Init data that isn't a Folder, null included, falls back to the root folder looked
            // up by name; with no root folder the page stays empty.
            var folder = initData as Folder ?? await _chemicalManager.GetRootFolder(SSConstants.RootFolderName);
            if (folder == null)
                return;

            Title = folder.Name;
            var folders = mapper.Map<IEnumerable<FolderModel>>(await _chemicalManager.GetChildsFolderModelById(folder.FolderId));
            var materials = mapper.Map<IEnumerable<MaterialModel>>(await _chemicalManager.GetMaterialsByFolderIdAsync(folder.FolderId));
            // Each FolderModel is unwrapped to its Folder while chemicals stay MaterialModel, so
            // the list mixes two types that the view has to tell apart.
            ItemsList = folders.Select(f => f.Folder).Cast<object>().Concat(materials).ToList();
        }
    }
}
