/*
 * Shows one page of a category's message list, fetched from a web service as XML. The request URL
 * is built from strcid, flag and page on the App instance. The async reply is parsed for the
 * current page number and page count. For each item element, a MyList row (text, author, date) is
 * added to the list box, and its id goes at the same index into listsmsid and the App's arrayIds.
 * Back and Next rebuild the URL for the neighbouring page and fetch again; tapping a row stores
 * its id in App.strid and opens SmsPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO;
using System.Xml.Linq;
using System.Collections.ObjectModel;

namespace JokeDigger
{
    public partial class ChannelPage : PhoneApplicationPage
    {

        /// <summary>
        /// Full request URL, set before every fetch because DoWebClient takes the address from it.
        /// </summary>
        public string struri;
        /// <summary>
        /// Ids in the same order as myLists, so a list index picks the id of the row shown at that
        /// position.
        /// </summary>
        public List<string> listsmsid;
       
        
        /// <summary>
        /// Both stay null until the first reply is parsed; Back and Next use them to pick the
        /// neighbouring page.
        /// </summary>
        private string strCurrentPage;
        private string strPageCount;

        /// <summary>
        /// Bound to listSms as its ItemsSource; because the collection is observable, clearing or
        /// adding rows updates the list box directly.
        /// </summary>
        private ObservableCollection<MyList> myLists = new ObservableCollection<MyList>();
        
       
        public ChannelPage()
        {
            InitializeComponent();
            listsmsid = new List<string>();
            ((App)Application.Current).arrayIds.Clear();
        }

        //初始化
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            
            //分类访问
            struri = "http://content.jokeservice.example/secvms/android3/vmslist.xml.php?cid=";
            struri += ((App)Application.Current).strcid;
            struri += "&flag=";
            struri += ((App)Application.Current).flag;
            struri += "&page=";
            struri += ((App)Application.Current).page;
      
            // Only errors raised while starting the request are caught here; failures in the reply
            // are caught in webClient_OpenReadCompleted.
            try{ 
                DoWebClient();
            }
            catch (Exception)
            {
                MessageBox.Show ("网络异常，请重试！");     
            }
          
        }

        //用于打开网络接口
        private void DoWebClient()
        {
            WebClient webClient = new WebClient();
            webClient.OpenReadAsync(new Uri(struri));
            webClient.OpenReadCompleted += new OpenReadCompletedEventHandler(webClient_OpenReadCompleted);
        }

        //打开网络接口，用于接收数据
        void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // Every failure ends in the same retry message: a network error surfacing through
            // e.Result, malformed XML, or a missing or non-numeric curpage or pagecount.
            try
            {
                using (StreamReader sr = new StreamReader(e.Result))
                {
                    // Clears the rows and their ids before parsing; on a parse error the list stays
                    // empty while the page number may already be updated.
                    myLists.Clear();
                    listsmsid.Clear();
                    ((App)Application.Current).arrayIds.Clear();

                    XElement xelement = XElement.Load(e.Result);


                    //********** 取出页码数*********************
                    
                    XElement curpage_item = xelement.Descendants("curpage").First();
                    // The text is kept as a string for ChannelPageNum and for Back and Next, and
                    // is also parsed into App.curPageNum.
                    strCurrentPage = curpage_item.Value;                 
                    ((App)Application.Current).curPageNum = Int32.Parse(strCurrentPage);

                    XElement pagecount_item = xelement.Descendants("pagecount").First();
                    strPageCount = pagecount_item.Value;
                    ((App)Application.Current).pageCount = Int32.Parse(strPageCount);

                    //几页
                    ChannelPageNum.Text = strCurrentPage + "/" + strPageCount;
                    //**********************************************************

                    foreach (XElement article in xelement.Elements("item"))
                    {
                        // Author and date get fixed label prefixes; thanks to the string casts, a
                        // missing content, author, date or id element gives null rather than an
                        // error.
                        MyList myList = new MyList();
                    
                        myList.ItemText = (string)article.Element("content");
                        myList.Author = "作者：";
                        myList.Author += (string)article.Element("author");
                        myList.Date = "日期：";
                        myList.Date += (string)article.Element("date");
                        myLists.Add(myList);
                        
                        string strsmsid = (string)article.Element("id");
                        listsmsid.Add(strsmsid);
                        ((App)Application.Current).arrayIds.Add(strsmsid);

                    }

                    listSms.ItemsSource = myLists;    //信息目录
             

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
           
            // strCurrentPage is null until a list response has been parsed; there is no page to
            // step from then.
            if (strCurrentPage == null)
                return;
            // Example: with strCurrentPage "3", the request goes to page 2; on page 1, iCurrent
            // becomes 0 and nothing happens.
            int iCurrent = Int32.Parse(strCurrentPage);
            iCurrent--;
                       
            if( iCurrent >= 1 )
            {
                myLists.Clear();
                listsmsid.Clear();
                ((App)Application.Current).page = iCurrent.ToString();
                struri = "http://content.jokeservice.example/secvms/android3/vmslist.xml.php?cid=";
                struri += ((App)Application.Current).strcid;
                struri += "&flag=";
                struri += ((App)Application.Current).flag;
                struri += "&page=";
                // strCurrentPage is not changed here; it moves only when the new reply is parsed,
                // so repeated taps before then ask for the same page.
                struri += iCurrent.ToString();
                ((App)Application.Current).page = iCurrent.ToString();
                ((App)Application.Current).arrayIds.Clear();
                try
                {
                    DoWebClient();
                }
                catch (Exception)
                {
               
                }
                       
            }
         

        }

        private void ApplicationBarIconButton_Next(object sender, EventArgs e)
        {
            if (strCurrentPage == null)
                return;
            int iCurrent = Int32.Parse(strCurrentPage);
            int iPageCount = Int32.Parse(strPageCount);
            iCurrent++;
            // Example: on page 4 of 5, Next requests page 5; on page 5, iCurrent becomes 6, which
            // is past iPageCount, so nothing happens.
            if (iCurrent <= iPageCount)
            {
                 myLists.Clear();
                 listsmsid.Clear();

                struri = "http://content.jokeservice.example/secvms/android3/vmslist.xml.php?cid=";
                struri += ((App)Application.Current).strcid;
                struri += "&flag=";
                struri += ((App)Application.Current).flag;
                struri += "&page=";
                struri += iCurrent.ToString();
                ((App)Application.Current).page = iCurrent.ToString();
                ((App)Application.Current).arrayIds.Clear();
                try
                {
                    DoWebClient();
                }
                catch (Exception)
                {

                }
            }
          
        }

        //列表处理，选中状态
        private void listSms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox sndr = sender as ListBox;
            int i = sndr.SelectedIndex;
         

            // -1 means no row is selected; only a real row opens SmsPage, using the id at the same
            // index.
            if(i != -1)
            {
                ((App)Application.Current).strid = listsmsid[i];
                NavigationService.Navigate(new Uri("/SmsPage.xaml", UriKind.Relative));
            }
          

                  
         }
    
    }
}
