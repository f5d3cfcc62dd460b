/*
 * Shows one saved favourite at a time from App.ViewModel.AllJokeItems, at the index held in
 * App.arrayId, and steps through them with Back and Next. Back stops at 0 and Next stops at
 * arrayCount - 1. Delete removes the shown item, lowers arrayCount, and shows the item now at the
 * same index or the one before it. The send button passes the shown text to the SMS compose
 * screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using JokeDiggerContext;
using Microsoft.Phone.Tasks;

namespace JokeDigger
{
    public partial class FavoriteSmsPage : PhoneApplicationPage
    {

        public FavoriteSmsPage()
        {
            
            InitializeComponent();
            // Binding context for the page's XAML; the code below sets the text blocks directly.
            DataContext = App.ViewModel;
        }

        // 用户导航到此页面时执行。
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
           // arrayId must already be a valid index into AllJokeItems when the page opens, since it
           // is used here without a range check.
           scrollableTextBlock1.Text = App.ViewModel.AllJokeItems[((App)Application.Current).arrayId].ItemText +System.Environment.NewLine;
           author.Text = App.ViewModel.AllJokeItems[((App)Application.Current).arrayId].ItemAuthor;
          
          
        }

         private void ApplicationBarIconButton_Back(object sender, EventArgs e)
        {
           
            ((App)Application.Current).arrayId = ((App)Application.Current).arrayId - 1;
            // Example: on item 0, Back sets arrayId to -1, which is put back to 0, and the display
            // is left as it is.
            if(((App)Application.Current).arrayId < 0)
            {
                ((App)Application.Current).arrayId = 0;
                return;
            }
      
            if (((App)Application.Current).arrayId >= 0)
            {
                scrollableTextBlock1.Text = "";
                author.Text = "";
                scrollableTextBlock1.Text = App.ViewModel.AllJokeItems[((App)Application.Current).arrayId].ItemText + System.Environment.NewLine;
                author.Text = App.ViewModel.AllJokeItems[((App)Application.Current).arrayId].ItemAuthor;

             }

        }
        private void ApplicationBarIconButton_SendSMS(object sender, EventArgs e)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            // Sends the shown text, including the trailing NewLine added when it was displayed.
            smsComposeTask.Body = scrollableTextBlock1.Text;
            smsComposeTask.Show();
        }
        private void ApplicationBarIconButton_Delete(object sender, EventArgs e)
        {
            // Nothing is shown once the list is empty, so there is nothing to delete.
            if (((App)Application.Current).arrayId < 0 || ((App)Application.Current).arrayId >= ((App)Application.Current).arrayCount)
                return;
           
           ((App)Application.Current).arrayCount--;
           // arrayId is saved before the delete and written back after it, so it then names
           // whatever sits at that position.
           int tempid =((App)Application.Current).arrayId;

           if (((App)Application.Current).arrayId >= 0)
           {
               App.ViewModel.DeleteJokeItem(App.ViewModel.AllJokeItems[((App)Application.Current).arrayId]);
           }

           ((App)Application.Current).arrayId = tempid;
           // Once the last favourite is gone, the fields are blanked and the user is told to add
           // messages from a channel.
           if (((App)Application.Current).arrayCount == 0)
           {
               scrollableTextBlock1.Text = "";
               author.Text = "";
               MessageBox.Show("收藏夹为空，请返回信息频道重新添加信息！");
           }

           // When the last item was deleted, arrayId equals the new count; the one before it
           // takes its place (none when the list is empty).
           if (((App)Application.Current).arrayId >= ((App)Application.Current).arrayCount)
           {
               ((App)Application.Current).arrayId = ((App)Application.Current).arrayCount - 1;
           }

           // Example: with three items and arrayId 2, deleting leaves arrayCount 2, arrayId drops
           // to 1 and item 1 is shown. With none left, arrayId is -1 and this block is skipped.
           if (((App)Application.Current).arrayId < ((App)Application.Current).arrayCount && ((App)Application.Current).arrayCount != 0)
           {
               scrollableTextBlock1.Text = "";
               author.Text = "";
               scrollableTextBlock1.Text = App.ViewModel.AllJokeItems[((App)Application.Current).arrayId].ItemText + System.Environment.NewLine;
               author.Text = App.ViewModel.AllJokeItems[((App)Application.Current).arrayId].ItemAuthor;

           }

        }

        private void ApplicationBarIconButton_Next(object sender, EventArgs e)
        {
    
            ((App)Application.Current).arrayId = ((App)Application.Current).arrayId + 1;

           // Example: with 3 items, Next on index 2 makes 3, which is set back to 2, and nothing
           // is redrawn.
           if (((App)Application.Current).arrayId >= ((App)Application.Current).arrayCount)
            {
                ((App)Application.Current).arrayId = ((App)Application.Current).arrayCount-1;
                return;
            }

            if (((App)Application.Current).arrayId < ((App)Application.Current).arrayCount)
            {
                scrollableTextBlock1.Text = "";
                author.Text = "";
                scrollableTextBlock1.Text = App.ViewModel.AllJokeItems[((App)Application.Current).arrayId].ItemText + System.Environment.NewLine;
                author.Text = App.ViewModel.AllJokeItems[((App)Application.Current).arrayId].ItemAuthor;

            }
        }

    }
}
