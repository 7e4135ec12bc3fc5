/*
 * Xamarin.Forms Shell code-behind that loads its compiled XAML layout, then binds it to a newly
 * created tab-bar view model.
 */
using CALRENIA.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CALRENIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShellTabBar : Xamarin.Forms.Shell
    {
        public ShellTabBar()
        {
            InitializeComponent();

            // Each Shell instance creates its own view model, so no state is shared between
            // instances here.
            var vm = new ShellTabBarViewModel();
            BindingContext = vm;
        }
    }
}
