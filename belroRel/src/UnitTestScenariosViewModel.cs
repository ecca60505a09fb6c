/*
 * Page model for the scenario list. Init reads a Nav payload, uses the first scenario's page type
 * to build a readable title, and wraps each scenario in an item view model that holds a reference
 * back to this list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using FreshMvvm;

namespace belroRel
{
	public class UnitTestScenariosViewModel : BaseViewModel
	{
		public UnitTestScenariosViewModel ()
		{
		}

		ObservableCollection<UnitTestScenariosItemViewModel> items;
		public ObservableCollection<UnitTestScenariosItemViewModel> Items 
		{ 
			get
			{
				return items;
			}

			set
			{
				if (object.Equals(items, value))
					return;
				
				items = value;
				RaisePropertyChanged();
			}
		}

		public override async void Init(object initData)
		{
			Nav navigationData = initData as Nav;

			// Without a Nav payload, Items and Title are left unchanged.
			if (navigationData != null) 
			{

				if (navigationData.Scenarios.Count > 0) {
					// Drops "ViewModel" from the type name and puts a space before each inner run
					// of capitals, so "LoginPageViewModel" becomes "Login Page".
					Title = System.Text.RegularExpressions.Regex.Replace(navigationData.Scenarios[0].PageType.Name.Replace ("ViewModel", ""), "(\\B[A-Z]+?(?=[A-Z][^A-Z])|\\B[A-Z]+?(?=[^A-Z]))", " $1");
				}
				Items = await GetData (navigationData.Scenarios);
			}
		}

		/// <summary>
		/// Builds one item per scenario, in list order, each given this view model as its parent.
		/// </summary>
		private async Task<ObservableCollection<UnitTestScenariosItemViewModel>> GetData(List<PageScenario> Scenarios)
		{
			List<UnitTestScenariosItemViewModel> scenariosList = new List<UnitTestScenariosItemViewModel>();
			foreach (PageScenario scenario in Scenarios)
			{
				scenariosList.Add (new UnitTestScenariosItemViewModel (this, scenario));
			}
			return await Task.FromResult (new ObservableCollection<UnitTestScenariosItemViewModel> (scenariosList));
		}

		/// <summary>
		/// Navigation payload passed to Init that carries the scenarios to list.
		/// </summary>
		public class Nav
		{
			public List<PageScenario> Scenarios { get; set; }
		}


	}
}
