/*
 * Builds the about page text when the page loads: fixed strings for the app name, version,
 * developer, description, web address and email are joined line by line and shown in the abouttext
 * block.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace JokeDigger
{
    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            InitializeComponent();
            

        }
        //动态显示'关于'界面中的内容
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            
            string appName = "开心挖土机";
            string version = "版本号： v1.0.0";
            string developer = "开发者：Sample Studio";
            string description = "开心挖土机『JokeDigger』是一个短信息共享平台，用户即可以在线阅读信息,将自己喜欢的信息收藏到手机端或发送给好友，也可以对收藏后的信息做编辑修改后再转发给好友。请大家一起挖掘开心，有快乐一起分享！";
            string web = "WEB:http://www.jokeservice.example";
            string email = "Email: support@jokeservice.example";
            
            string strTemp;

            // A bare NewLine after the developer line and another after the description each leave
            // an empty line, which splits the text into three blocks.
            strTemp = appName;
            strTemp += System.Environment.NewLine;
            strTemp = strTemp + version + System.Environment.NewLine;
            strTemp = strTemp + developer + System.Environment.NewLine;
            strTemp += System.Environment.NewLine;
            strTemp = strTemp + description + System.Environment.NewLine;
            strTemp += System.Environment.NewLine;
            strTemp = strTemp + web + System.Environment.NewLine;
            strTemp = strTemp + email + System.Environment.NewLine;

            // Every line, including the last one, ends with NewLine.
            abouttext.Text = strTemp;

        }


    }
}
