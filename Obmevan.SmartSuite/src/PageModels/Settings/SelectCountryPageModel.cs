/*
 * Lists every country from the settings manager as a single-choice list and pops the picked
 * Country back to the page that pushed it. Init expects the current Country as init data and
 * preselects the entry with the same Id. Picking an entry runs the base selection handler first,
 * then pops with the Country as return data.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;

namespace Obmevan.SmartSuite.PageModels.Settings
{
	public class SelectCountryPageModel : BaseSelectSingleItemPageModel
    {
		private readonly ISettingsManager _settingsManager;

		public SelectCountryPageModel(ISettingsManager settingManager)
		{
			this._settingsManager = settingManager;
		}

		protected override async Task ExecuteItemSelectedCommandAsync(SelectableItemModel model)
		{
			await base.ExecuteItemSelectedCommandAsync(model);

			Country resultItem = (Country)model.Item;

			await CoreMethods.PopPageModel(resultItem, true, true);
		}

		/// <summary>
		/// The cast runs first, so null init data throws before anything is shown. Items is
		/// replaced with an empty collection before the await, so the list starts empty and fills
		/// once the countries arrive.
		/// </summary>
		public override async void Init(object initData)
		{
			int selectedCountryId = ((Country)initData).Id;

			Items = new ObservableCollection<SelectableItemModel>();

		    var sourceItems = await _settingsManager.GetCountriesListAsync();
            foreach (Country country in sourceItems)
			{
				Items.Add(new SelectableItemModel(country, country.Name, country.Id == selectedCountryId));
			}
		}
	}
}
