using System.Collections.ObjectModel;
using System.Linq;

namespace belroRel
{
	/// <summary>
	/// Lists the page types that have scenarios in PageScenarioSetup, one row each, in the order
	/// their first scenario was added.
	/// </summary>
	public class UnitTestsViewModel : BaseViewModel
	{
		public ObservableCollection<UnitTestsItemViewModel> Items { get; private set; }

		public override void Init(object initData)
		{
			Title = "Screen Tests";
			Items = new ObservableCollection<UnitTestsItemViewModel>(PageScenarioSetup.Scenarios
				.GroupBy(scenario => scenario.PageType)
				.Select(group => new UnitTestsItemViewModel(this, group.ToList())));
			RaisePropertyChanged(nameof(Items));
		}
	}
}
