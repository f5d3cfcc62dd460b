using System;
using System.IO;
using System.Net;
using Microsoft.Phone;

namespace JokeDigger.Tests
{
    /// <summary>
    /// The app started by the phone stand-in in a new isolated-storage folder, its network the joke
    /// service stand-in; what the phone prints besides the screen (message boxes, SMS) is kept.
    /// </summary>
    public abstract class Phone : IDisposable
    {
        readonly StringWriter printed = new StringWriter();
        readonly JokeService.Server service = new JokeService.Server(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "jokes.xml"));
        readonly string folder = Isostore.New();
        protected PhoneHost phone;

        protected Phone()
        {
            PhoneHost.Out = printed;
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", service.Port);
            phone = PhoneHost.Start(typeof(App).Assembly, folder);
        }

        protected string Screen
        {
            get { return phone.Screen(); }
        }

        /// <summary>What the phone printed since the last call.</summary>
        protected string Said()
        {
            string text = printed.ToString();
            printed.GetStringBuilder().Clear();
            return text;
        }

        protected void Restart()
        {
            phone.Dispose();
            phone = PhoneHost.Start(typeof(App).Assembly, folder);
        }

        protected void StopService()
        {
            service.Dispose();
        }

        public void Dispose()
        {
            phone.Dispose();
            service.Dispose();
        }
    }
}
