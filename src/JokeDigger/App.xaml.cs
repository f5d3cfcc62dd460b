/*
 * Starts the application: hooks the unhandled-exception handler and builds the phone frame. It
 * then opens the isolated-storage database, creating it on first run, and loads its saved items
 * into one shared OperateDB. Pages reach that store through the static ViewModel. They pass
 * selections to each other through public fields on the App instance, read via
 * Application.Current, rather than through query strings on the page URIs. The frame becomes the
 * root visual only after its first navigation completes, and that handler then removes itself.
 * Quit leaves by throwing an exception that the unhandled-exception handler passes over without a
 * message.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using JokeOperateDB;
using JokeDiggerContext;
using System.Collections.Generic;
using System.Windows.Navigation;

namespace JokeDigger
{
    public partial class App : Application
    {

        /// <summary>
        /// Set once in the constructor and shared by every page; it is null until the constructor
        /// has run.
        /// </summary>
        static OperateDB viewModel;
        public static OperateDB ViewModel
        {
            get
            {
                return viewModel;
            }
        }
        /// <summary>
        /// Marker type used only by Quit, so Application_UnhandledException can tell a deliberate
        /// exit from a real failure.
        /// </summary>
        class QuitException : Exception
        {
            public QuitException() { }
        }

        public static void Quit()
        {
            throw new QuitException();
        }
        /// <summary>
        /// Shared page state: ChannelPage reads strcid and flag and writes page, curPageNum,
        /// pageCount and arrayIds; SmsPage reads and updates strid; FavoriteSmsPage keeps arrayId
        /// within 0 to arrayCount - 1.
        /// </summary>
        public int arrayId;        //用于保存之的时所选的数组ID
        public int arrayCount;    //用于保存收藏信息的个数
        public string strcid;
        public string flag;
        public string page;
        public string strid;
        public int indexsms;
        public List<string> arrayIds;
        public int curPageNum;
        public int pageCount;



        /// <summary>
        /// 提供对 Silverlight 电话应用程序的根框架的轻松访问。
        /// </summary>
        /// <returns>电话应用程序的根框架。</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// 构造单一实例应用程序对象。 这是执行的创作代码的第一行，
        /// 在逻辑上等同于 main() 或 WinMain()。
        /// </summary>
        public App()
        {
            // 全局处理未捕获的异常。
            UnhandledException += Application_UnhandledException;

            // 标准 Silverlight 初始化
            InitializeComponent();

            // 特定于手机的初始化
            InitializePhoneApplication();

            // 调试时显示图形分析信息。
            if (Debugger.IsAttached)
            {
                // 显示应用程序每秒的当前帧数。
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 禁用空闲检测，
                //以防止应用程序进入睡眠状态。
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }


            //****************************DB*********************

            var filePath = "Data Source=isostore:/JokeDigger.sdf";
            // The context is opened only to make sure the database file exists, and it is disposed
            // before OperateDB opens the same connection string.
            using (var db = new JokeDateContext(filePath))
            {
                if (db.DatabaseExists() == false)
                {
                    //建立数据库  
                    db.CreateDatabase();
                }
            }
            viewModel = new OperateDB(filePath);
            viewModel.LoadCollectionsFromDatabase();
         
            // Created here so ChannelPage can Clear it in its constructor without a null check.
            arrayIds = new List<string>();
        }

        // 启动的代码未在此上下文中运行(例如从计算机上次退出时)
        // 应用程序将再次运行。
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // 应用程序激活(被带到前台)
        // 此代码将不在首次启动应用程序时运行。
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // 应用程序停用(发送到后台)
        // 在应用程序关闭后此代码将不会运行。
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // 应用程序关闭(例如，用户单击“后退”按钮)
        // 在应用程序停用后此代码将不会运行。
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }


        // 如果发生浏览失败则执行此代码
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // 发生浏览失败；中断进入调试程序
                Debugger.Break();
            }
        }

        // 在发生未经处理的异常时执行的代码
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // The exception thrown by Quit is ignored here, so it causes no debugger break and no
            // message.
            if (e.ExceptionObject is QuitException)
                return;

            if (Debugger.IsAttached)
            {
                // 发生未经处理的异常；中断进入调试程序
                Debugger.Break();
                // The message is shown only when a debugger is attached; otherwise an unhandled
                // exception produces no dialog.
                MessageBox.Show("网络异常，请重试！");
               
            }
        }


        #region 电话应用程序初始化

        // 避免额外的应用程序实例化。
        bool phoneApplicationInitialized = false;

        // 请勿向此方法内添加任何其他代码
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // 创建框架但先不将它设置为
            // RootVisual;这允许初始屏幕保持活动状态，直到
            // 准备呈现应用程序时为止。
            RootFrame = new PhoneApplicationFrame();
            // Waits for the first navigation, so the splash screen stays up until a page is ready
            // to draw.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 处理导航失败
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        // 请不要向此方法中添加任何其他代码
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 将 Visual 设置为应用程序呈现
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 删除此处理程序，因为此后不再需要它
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
