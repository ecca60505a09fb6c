using System.Collections.Generic;
using System.Windows.Input;
using FreshMvvm;
using Xamarin.Forms;

namespace belroRel
{
	/// <summary>
	/// One page type of the screen tests; its command opens the list of that type's scenarios.
	/// </summary>
	public class UnitTestsItemViewModel : BaseListItemViewModel
	{
		readonly UnitTestsViewModel parent;
		readonly List<PageScenario> scenarios;

		public UnitTestsItemViewModel(UnitTestsViewModel parent, List<PageScenario> scenarios)
		{
			this.parent = parent;
			this.scenarios = scenarios;
			// Named the way UnitTestScenariosViewModel titles its list.
			Name = System.Text.RegularExpressions.Regex.Replace(scenarios[0].PageType.Name.Replace("ViewModel", ""), "(\\B[A-Z]+?(?=[A-Z][^A-Z])|\\B[A-Z]+?(?=[^A-Z]))", " $1");
			ViewPageCommand = new Command(async () =>
			{
				Page page = FreshPageModelResolver.ResolvePageModel<UnitTestScenariosViewModel>(new UnitTestScenariosViewModel.Nav { Scenarios = this.scenarios });
				await this.parent.CurrentPage.Navigation.PushAsync(page);
			});
		}

		public string Name { get; private set; }

		public ICommand ViewPageCommand { get; private set; }
	}
}
