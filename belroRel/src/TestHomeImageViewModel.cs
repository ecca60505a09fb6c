/*
 * View model adding nothing beyond what BaseViewModel supplies.
 */
using FreshMvvm;
using beldeLin.Languages;

namespace belroRel
{
    public class TestHomeImageViewModel : BaseViewModel
    {
        public TestHomeImageViewModel() : base()
        {
                        
        }
    }
}
