using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace JokeDigger
{
    public partial class FavoritePage : PhoneApplicationPage
    {
        public FavoritePage()
        {
            InitializeComponent();
            this.DataContext = App.ViewModel;
        }

        /// <summary>
        /// The source is set on every load, so returning to the page shows the current collection.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            listSms.ItemsSource = App.ViewModel.AllJokeItems;
        }

        private void listSms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list count and selected index go into App fields for the next page to read.
            // SelectedIndex is -1 when the selection is cleared (as when the selected favourite is
            // deleted); that is ignored.
            ListBox lb = sender as ListBox;
            if (lb.SelectedIndex == -1)
                return;
            (Application.Current as App).arrayCount = lb.Items.Count;
            (Application.Current as App).arrayId = lb.SelectedIndex;
            NavigationService.Navigate(new Uri("/FavoriteSmsPage.xaml", UriKind.Relative));
        }
    }
}
