/*
 * Tests start-up, the About page and quitting on a freshly started app. The first test stores a
 * favourite, stops the service and restarts in the same folder, expecting the favourite to load
 * and the network error to show on the main page with the app still open.
 */
using System.IO;
using JokeDiggerContext;
using Xunit;

namespace JokeDigger.Tests
{
    public class StartTests : Phone
    {
        [Fact]
        public void FirstStartCreatesTheDatabaseAndTheNextKeepsItWithoutTheService()
        {
            Assert.StartsWith("=== MainPage ===", Screen);
            Assert.Contains("[menu] 收藏 | 关于", Screen);
            Assert.True(File.Exists("isostore:/JokeDigger.sdf"));
            phone.Run(() => App.ViewModel.AddJokeItem(new JokeItem { ItemText = "早睡早起身体好。", ItemTabloidText = "早睡早起身体好。...", ItemAuthor = "作者:老张" }));

            StopService();
            Restart();

            Assert.Equal("早睡早起身体好。", App.ViewModel.AllJokeItems[0].ItemText);
            Assert.Contains("[MessageBox] 网络异常，请重试！", Said());
            Assert.StartsWith("=== MainPage ===", Screen);
            Assert.False(phone.Closed);
        }

        [Fact]
        public void AboutShowsEachFieldOnItsOwnLineAndBackReturnsThenCloses()
        {
            phone.Press("关于");
            Assert.Contains("=== AboutPage ===\r\nJokeDigger\r\n开心挖土机\r\n版本号： v1.0.0\r\n".Replace("\r\n", System.Environment.NewLine), Screen);

            phone.Back();
            Assert.StartsWith("=== MainPage ===", Screen);
            // A Back on the main page closes the app.
            phone.Back();
            Assert.True(phone.Closed);
        }

        [Fact]
        public void QuitClosesTheAppWithoutAnError()
        {
            // Clears the start-up output so the empty check covers only what Quit printed.
            Said();
            phone.Run(App.Quit);

            Assert.True(phone.Closed);
            Assert.Equal("", Said());
        }
    }
}
