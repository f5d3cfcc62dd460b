/*
 * Shows a single message fetched by id from a web service as XML: content, author, date, a
 * favourites count, and the ids of the previous and next messages. The id comes from App.strid.
 * Back and Next reload using the neighbour ids from the last reply and write them back to
 * App.strid. Save stores the shown text and author in the local favourites through App.ViewModel,
 * unless an item with the same text and author is already there. The send button hands the text to
 * the SMS compose screen. MyList is the row type that ChannelPage binds its list to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO;
using System.Xml.Linq;
using Microsoft.Phone.Tasks;
using System.ComponentModel;

namespace JokeDigger
{
    public partial class SmsPage : PhoneApplicationPage
    {

        /// <summary>
        /// Request URL; every fetch sets it before calling DoWebClient.
        /// </summary>
        public string struri;
  
        //短信条信息信息
        public String SmsItem { get; set; }

        /// <summary>
        /// Neighbour ids from the latest reply; Back and Next treat the value "0" as no neighbour.
        /// </summary>
        private string preid;
        private string nextid;

        public SmsPage()
        {
           
            InitializeComponent();
        }

        // 用户导航到此页面时执行。
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            struri = "http://content.jokeservice.example/secvms/android2/vmsg.xml.php?id=";
            struri += ((App)Application.Current).strid;

            try
            {
                DoWebClient();
            }
            catch (Exception)
            {
                MessageBox.Show ("网络异常，请重试！");
                
            }

        }

        /// <summary>
        /// Starts an asynchronous read of struri; the page is filled later by
        /// webClient_OpenReadCompleted, not by this call.
        /// </summary>
        private void DoWebClient()
        {
            WebClient webClient = new WebClient();
            webClient.OpenReadAsync(new Uri(struri));
            webClient.OpenReadCompleted += new OpenReadCompletedEventHandler(webClient_OpenReadCompleted);
        }

        void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                using (StreamReader sr = new StreamReader(e.Result))
                {
                    // Each field is the first element of that name anywhere in the reply. A
                    // missing one throws and shows the retry message, so fields already set from
                    // this reply stay while later ones keep their previous values.
                    XElement xelement = XElement.Load(e.Result);
                    //**********************************************************
                    XElement subject_item = xelement.Descendants("content").First();
                    string strcontent = subject_item.Value;
                    scrollableTextBlock1.Text =strcontent;

                    XElement author_item = xelement.Descendants("author").First();
                    string strauthor = author_item.Value;
                    // The label prefix stays in author.Text; Save stores that full text as
                    // ItemAuthor, and FavoriteSmsPage shows it as is.
                    author.Text = "作者:" + strauthor;

                    XElement date_item = xelement.Descendants("date").First();
                    string strdate = date_item.Value;
                    time.Text ="日期:" +strdate;

                    XElement favorite_item = xelement.Descendants("collectnum").First();
                    string strfavoritenum = favorite_item.Value;
                    favoritenum.Text = "收藏人数:"+strfavoritenum;

                  
                    // The previous id is read from the lastid element.
                    XElement preid_item = xelement.Descendants("lastid").First();
                    preid = preid_item.Value;

                    XElement nextid_item = xelement.Descendants("nextid").First();
                    nextid = nextid_item.Value;

                }
            }
            catch (Exception)
            {
                MessageBox.Show("网络异常，请重试！");
                
            }
        }


         private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
        private void ApplicationBarIconButton_Back(object sender, EventArgs e)
        {

            // Example: preid "0" gives a Compare result of 0 and no request; any other id reloads
            // the page with that message.
            int iCompare = string.Compare(preid, "0");
            if (iCompare != 0)
            {
                struri = "http://content.jokeservice.example/secvms/android2/vmsg.xml.php?id=";
                struri += preid;
                ((App)Application.Current).strid = preid;

                try
                {
                    DoWebClient();
                }
                catch (Exception)
                {
                    MessageBox.Show("网络异常，请重试！");
                   
                }

            }

        }

        private void ApplicationBarIconButton_Next(object sender, EventArgs e)
        {
            int iCompare = string.Compare(nextid, "0");
            if (iCompare != 0)
            {
                struri = "http://content.jokeservice.example/secvms/android2/vmsg.xml.php?id=";
                struri += nextid;
                ((App)Application.Current).strid = nextid;

                try
                {
                    DoWebClient();
                }
                catch (Exception)
                {
                    MessageBox.Show("网络异常，请重试！");
                 
                }

            }
        }
                
        private void ApplicationBarIconButton_Save(object sender, EventArgs e)
        {
     
          int i;
	
          // Duplicate check against every saved item, by exact text and author label. The shown
          // text and the stored ItemText both come from scrollableTextBlock1, so a message saved
          // before matches again.
          for( i = 0; i < App.ViewModel.AllJokeItems.Count; i++)
          {
              if(String.Compare(scrollableTextBlock1.Text,App.ViewModel.AllJokeItems[i].ItemText) == 0 &&
                 String.Compare(author.Text,App.ViewModel.AllJokeItems[i].ItemAuthor) == 0)
              {
                   MessageBox.Show("本条信息已被收藏！");
                   return;
              }
          }

            // strtabloid is the short preview stored next to the full text.
            string strshort = scrollableTextBlock1.Text;
            string strtabloid = strshort;

            //根据字体大小进行设置
            int num = 35;
            // The preview keeps the first 35 characters, then "..." is added. For example, a
            // 50-character text becomes 35 characters plus "...", and a text of 35 characters or
            // fewer is kept whole before the "...".
            if (strshort.Length > num)
            {
                // Remove(num) drops everything from index 35 on, keeping characters 0 to 34.
                strtabloid = strshort.Remove(num);
            }
            strtabloid += "...";

         

            // Only the text, preview and author are stored; the message id, date and favourites
            // count are not.
            var newJokeItem = new JokeDiggerContext.JokeItem
            {
                ItemText = scrollableTextBlock1.Text,
                ItemTabloidText = strtabloid,
                ItemAuthor = author.Text
            
            };

            // AddJokeItem also updates AllJokeItems, which is what the duplicate check above
            // scans.
            App.ViewModel.AddJokeItem(newJokeItem);
            // Success is reported only after AddJokeItem returns.
            MessageBox.Show("收藏成功！");
      

        }

        private void ApplicationBarIconButton_SendSMS(object sender, EventArgs e)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            // The compose screen opens with this text as the body; the user still picks the
            // recipient and sends it.
            smsComposeTask.Body = scrollableTextBlock1.Text;
            smsComposeTask.Show();
                    

        }

    }

    /// <summary>
    /// Row item for ChannelPage's list box; each setter raises PropertyChanged with its property
    /// name, so a bound row updates when a value changes.
    /// </summary>
    public class MyList : INotifyPropertyChanged
    {
        #region Declare

        private string iItemText;
        private System.Windows.Media.Imaging.BitmapImage iPic;
        private string iItemNum;
        private string iAuthor;
        private string iDate;
        #endregion

        #region Attributes

        public System.Windows.Media.Imaging.BitmapImage Pic
        {
            get { return iPic; }
            set
            {
                iPic = value;
                NotifyPropertyChanged("Pic");
            }
        }


        public string ItemNum
        {
            get { return iItemNum; }
            set
            {
                iItemNum = value;
                NotifyPropertyChanged("ItemNum");
            }
        }


        public string Author
        {
            get { return iAuthor; }
            set
            {
                iAuthor= value;
                NotifyPropertyChanged("Author");
            }
        }

        public string Date
        {
            get { return iDate; }
            set
            {
                iDate = value;
                NotifyPropertyChanged("Date");
            }
        }


        public string ItemText
        {
            get { return iItemText; }
            set
            {
                iItemText = value;
                NotifyPropertyChanged("ItemText");
            }
        }
        #endregion

        #region Propertie(ADD)

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is raised only when a handler is attached; with no binding yet, setting a
        /// value just stores it.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }
        #endregion

    }
}
