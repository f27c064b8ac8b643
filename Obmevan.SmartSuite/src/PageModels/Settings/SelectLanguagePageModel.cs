/*
 * Single-choice list of the languages passed in by the caller; the picked Language is popped back
 * as return data. Init takes a Tuple of the current language and the candidate list, and
 * preselects the entry whose Id matches the current one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;

namespace Obmevan.SmartSuite.PageModels.Settings
{
	public class SelectLanguagePageModel : BaseSelectSingleItemPageModel
    {
		protected override async Task ExecuteItemSelectedCommandAsync(SelectableItemModel model)
		{
			await base.ExecuteItemSelectedCommandAsync(model);

			Language resultItem = (Language)model.Item;

			await CoreMethods.PopPageModel(resultItem, true, true);
		}

		/// <summary>
		/// A null tuple or null list leaves Items untouched. When the list is present, Item1 must
		/// not be null, because its Id is read for every entry.
		/// </summary>
		public override void Init(object initData)
		{
			var data = ((Tuple<Language, List<Language>>)initData);
			if (data?.Item2 != null)
			{
				Items = new ObservableCollection<SelectableItemModel>();
				foreach (Language language in data.Item2)
				{
					Items.Add(new SelectableItemModel(language, language.Name, language.Id == data.Item1.Id));
				}
			}
		}
	}
}
