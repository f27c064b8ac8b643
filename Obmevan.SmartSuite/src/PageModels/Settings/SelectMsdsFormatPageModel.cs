/*
 * Single-choice list of the MSDS formats passed in by the caller; the picked MsdsFormat is popped
 * back as return data. Init takes a Tuple of the current format and the candidate list, and
 * preselects the matching Id. Selection runs the base handler before popping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Models;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;

namespace Obmevan.SmartSuite.PageModels.Settings
{
	public class SelectMsdsFormatPageModel : BaseSelectSingleItemPageModel
    {
		protected override async Task ExecuteItemSelectedCommandAsync(SelectableItemModel model)
		{
			await base.ExecuteItemSelectedCommandAsync(model);

			MsdsFormat resultItem = (MsdsFormat)model.Item;

			await CoreMethods.PopPageModel(resultItem, true, true);
		}

		/// <summary>
		/// Items is replaced only when both the tuple and its list are non-null. With a list
		/// present, Item1 must be non-null because its Id is compared for each format.
		/// </summary>
		public override void Init(object initData)
		{
			var data = ((Tuple<MsdsFormat, List<MsdsFormat>>)initData);
		    if (data?.Item2 != null)
		    {
		        Items = new ObservableCollection<SelectableItemModel>();

		        foreach (var msdsFormat in data.Item2)
		        {
		            Items.Add(new SelectableItemModel(msdsFormat, msdsFormat.Name, msdsFormat.Id == data.Item1.Id));
		        }
		    }
        }
	}
}
