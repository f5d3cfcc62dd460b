/*
 * Shows a fixed set of nine joke channels on the start page, built from an XML channel list that
 * is downloaded when the page loads. PhoneApplicationPage_Loaded starts DoWebClient, and its
 * completion handler parses each item element into three parallel lists of names, cids and counts.
 * It then pairs the first nine names and counts with bundled images into MyList rows bound to
 * listGoods. Choosing a row writes that row's cid into App fields and moves to the channel page,
 * so a row's position must match its cid's position. The app bar handlers only navigate to the
 * about and favourites pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace JokeDigger
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Rows bound to listGoods. Row i shows channelNames[i] and channelCounts[i], so its
        /// position also indexes channelCids.
        /// </summary>
        public List<MyList> list;
        /// <summary>
        /// Parallel lists filled once per item element. They are created only in the constructor,
        /// so any later completed download appends behind the earlier entries, while the rows still
        /// read indexes 0 to 8.
        /// </summary>
        public List<string> channelCids;
        public List<string> channelCounts;
        public List<string> channelNames;
        public MainPage()
        {
            InitializeComponent();
            list = new List<MyList>();
            channelCids = new List<string>();
            channelCounts = new List<string>();
            channelNames = new List<string>();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            try 
            {
                // Only failures while starting the request are caught here, and they are ignored.
                // Download and parse errors show up later in webClient_OpenReadCompleted, which
                // has its own catch.
                DoWebClient();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 获取XML信息
        /// </summary>
        private void DoWebClient()
        {
            // The request runs asynchronously: this method returns at once, and the data arrives
            // later through the OpenReadCompleted event.
            WebClient client = new WebClient();
            client.OpenReadAsync(new Uri("http://channels.example/secvms/android3/vmschannel.xml.php"));
            client.OpenReadCompleted += webClient_OpenReadCompleted;
        }

        /// <summary>
        /// Builds the channel list from the downloaded XML. channelNames, channelCids and
        /// channelCounts hold name, cid and count at matching indexes, one entry per item element.
        /// </summary>
        private void webClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            try
            {
                using (StreamReader reader = new StreamReader(e.Result)) 
                {
                    // Reading e.Result throws if the request failed, and malformed XML throws here
                    // too; both go to the catch below.
                    XElement xmlResult=XElement.Load(e.Result);
                    
                    // Only direct item children of the root are read. A missing channelname, cid
                    // or count child casts to null and is stored as null, which keeps the three
                    // lists aligned.
                    foreach(XElement rootElement in xmlResult.Elements("item"))
                    {
                        //获取XML文件中的item节点的值
                        channelNames.Add((string)rootElement.Element("channelname"));
                        channelCids.Add((string)rootElement.Element("cid"));
                        channelCounts.Add((string)rootElement.Element("count"));
                    }
                    
                    {
                        // The nested braces are plain scopes that run in order, not conditions.
                        // Each adds one row with a fixed image for indexes 0 through 8. With fewer
                        // than nine item elements an index throws, the catch shows the error
                        // message, and listGoods stays unbound. Item elements beyond the ninth get
                        // no row.
                        MyList myItem = new MyList();
                        myItem.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/image001.png", UriKind.Relative));
                        myItem.ItemText = channelNames[0];
                        myItem.ItemNum = channelCounts[0];
                        list.Add(myItem);

                        {
                            MyList myItem1 = new MyList();
                            myItem1.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/image008.png", UriKind.Relative));
                            myItem1.ItemText = channelNames[1];
                            myItem1.ItemNum = channelCounts[1];
                            list.Add(myItem1);

                                {
                                    MyList myItem2 = new MyList();
                                    myItem2.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/image002.png", UriKind.Relative));
                                    myItem2.ItemText = channelNames[2];
                                    myItem2.ItemNum = channelCounts[2];
                                    list.Add(myItem2);

                                    {
                                        MyList myItem3 = new MyList();
                                       myItem3.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/image006.png", UriKind.Relative));
                                        myItem3.ItemText = channelNames[3];
                                        myItem3.ItemNum = channelCounts[3];
                                        list.Add(myItem3);

                                        {
                                            MyList myItem4 = new MyList();
                                            myItem4.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/image007.png", UriKind.Relative));
                                            myItem4.ItemText = channelNames[4];
                                            myItem4.ItemNum = channelCounts[4];
                                            list.Add(myItem4);

                                            {
                                                MyList myItem5 = new MyList();
                                                myItem5.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/jd.png", UriKind.Relative));
                                                myItem5.ItemText = channelNames[5];
                                                myItem5.ItemNum = channelCounts[5];
                                                list.Add(myItem5);

                                                {
                                                    MyList myItem6 = new MyList();
                                                    myItem6.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/image005.png", UriKind.Relative));
                                                    myItem6.ItemText = channelNames[6];
                                                    myItem6.ItemNum = channelCounts[6];
                                                    list.Add(myItem6);

                                                    {
                                                     MyList myItem7 = new MyList();
                                                    myItem7.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/image003.png", UriKind.Relative));
                                                    myItem7.ItemText = channelNames[7];
                                                    myItem7.ItemNum = channelCounts[7];
                                                    list.Add(myItem7);

                                                    {
                                                     MyList myItem8 = new MyList();
                                                    myItem8.Pic = new System.Windows.Media.Imaging.BitmapImage(new Uri("/JokeDigger;component/Images/image004.png", UriKind.Relative));
                                                    myItem8.ItemText = channelNames[8];
                                                    myItem8.ItemNum = channelCounts[8];
                                                    list.Add(myItem8);
                                                    // Binding happens once, after all nine rows exist.
                                                    // List<T> raises no change notifications, so later
                                                    // additions to list would not appear without
                                                    // rebinding.
                                                    listGoods.ItemsSource = list;
                                                    }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                        }
                    }
                }
                }
            catch
            {
                // Any exception in parsing or row building ends here, including a failed download
                // or fewer than nine channels.
                MessageBox.Show("网络异常，请重试！");
            }
        }


        /// <summary>
        /// Cancel is never set, so the back key keeps its default behaviour.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Maps the chosen row back to its cid by position, relying on list and channelCids
        /// sharing indexes. The App fields are set before navigating so the channel page can read
        /// them.
        /// </summary>
        private void listGoods_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            // SelectedIndex is -1 when the selection is cleared, which makes channelCids[index]
            // throw.
            int index = lb.SelectedIndex;
            (Application.Current as App).strcid = channelCids[index];
            (Application.Current as App).flag = "0";
            (Application.Current as App).page = "1";
            // Each choice resets flag to "0" and page to "1", whatever values earlier visits left
            // in those App fields.
            NavigationService.Navigate(new Uri("/ChannelPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Both app bar handlers navigate by relative page URI and pass no state.
        /// </summary>
        private void About_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/AboutPage.xaml", UriKind.Relative));
        }

        private void Favorite_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/FavoritePage.xaml", UriKind.Relative));
        }
    }
}
