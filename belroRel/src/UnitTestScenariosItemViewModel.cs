using System.Windows.Input;
using FreshMvvm;
using Xamarin.Forms;

namespace belroRel
{
	/// <summary>
	/// One scenario row: its command runs the scenario's Setup, then opens its page with the
	/// scenario's data, modal or not as the scenario says.
	/// </summary>
	public class UnitTestScenariosItemViewModel : BaseListItemViewModel
	{
		readonly UnitTestScenariosViewModel parent;
		readonly PageScenario scenario;

		public UnitTestScenariosItemViewModel(UnitTestScenariosViewModel parent, PageScenario scenario)
		{
			this.parent = parent;
			this.scenario = scenario;
			ViewPageCommand = new Command(async () =>
			{
				this.scenario.Setup?.Invoke();
				if (!this.scenario.IsPage)
					return;
				Page page = FreshPageModelResolver.ResolvePageModel(this.scenario.PageType, this.scenario.Data);
				if (this.scenario.Modal)
					await this.parent.CurrentPage.Navigation.PushModalAsync(page, this.scenario.Animate);
				else
					await this.parent.CurrentPage.Navigation.PushAsync(page, this.scenario.Animate);
			});
		}

		public string Name
		{
			get { return scenario.Name; }
		}

		public ICommand ViewPageCommand { get; private set; }
	}
}
