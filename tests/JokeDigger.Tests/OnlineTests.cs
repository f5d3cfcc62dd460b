using Xunit;

namespace JokeDigger.Tests
{
    public class OnlineTests : Phone
    {
        [Fact]
        public void ChannelsListNineWithIconNameAndCountAndOpenTheTappedOne()
        {
            Assert.Contains("  1. [image001.png]  幽默笑话  12", Screen);
            Assert.Contains("  9. [image004.png]  经典语录  1", Screen);
            Assert.DoesNotContain(" 10. ", Screen);

            phone.Tap(2);
            // The Replace turns the expected line breaks into the platform's own, so the check
            // holds on any system.
            Assert.Contains("=== ChannelPage ===\r\nJokeDigger\r\n1/1\r\n  1. 想你的时候，星星都在眨眼。  作者：小美  日期：2012-04-01".Replace("\r\n", System.Environment.NewLine), Screen);
        }

        [Fact]
        public void ChannelPagesStepWithinTheFirstAndLastAndOpenTheTappedJoke()
        {
            phone.Tap(1);
            phone.Press("上一页");
            Assert.Contains("1/3", Screen);
            // Channel 1 has 12 jokes on 3 pages; paging back from page 1 or forward from page 3
            // stays put.
            phone.Press("下一页");
            phone.Press("下一页");
            phone.Press("下一页");
            Assert.Contains("3/3", Screen);
            Assert.Contains("  2. 天气预报说今天有雨", Screen);
            phone.Press("上一页");
            Assert.Contains("2/3", Screen);

            phone.Tap(3);
            Assert.Contains("=== SmsPage ===", Screen);
            Assert.Contains("早睡早起身体好。", Screen);
            phone.Back();
            // Back from the joke must leave page 2's list with its 5 ids, which fits 12 jokes
            // split 5, 5 and 2.
            Assert.Equal(5, ((ChannelPage)((App)System.Windows.Application.Current).RootFrame.Content).listsmsid.Count);
        }

        [Fact]
        public void JokeShowsItsFieldsAndStepsByLastIdAndNextIdUntilZero()
        {
            phone.Tap(2);
            phone.Tap(1);
            Assert.Contains("想你的时候，星星都在眨眼。\n作者:小美\n日期:2012-04-01\n收藏人数:20".Replace("\n", System.Environment.NewLine), Screen);
            phone.Press("上一条");
            Assert.Contains("作者:小美", Screen);
            phone.Press("下一条");
            Assert.Contains("作者:阿杰", Screen);
            // The second joke has no next one, so pressing 下一条 again leaves 阿杰 shown.
            phone.Press("下一条");
            Assert.Contains("作者:阿杰", Screen);
            phone.Press("上一条");
            Assert.Contains("作者:小美", Screen);
        }

        [Fact]
        public void SaveStoresTheJokeOnceAndSendComposesItsText()
        {
            // Channel 9 holds a single joke, which lets the saved list be checked for exactly one
            // item.
            phone.Tap(9);
            phone.Tap(1);
            Said();
            phone.Press("收藏");
            Assert.Contains("收藏成功！", Said());
            phone.Press("收藏");
            Assert.Contains("本条信息已被收藏！", Said());
            Assert.Equal("作者:佚名", Assert.Single(App.ViewModel.AllJokeItems).ItemAuthor);

            phone.Press("发送");
            Assert.Equal("[SMS] 不积跬步，无以至千里。", Said().Trim());
        }

        [Fact]
        public void EveryPageShowsTheNetworkErrorWhenTheServiceIsDown()
        {
            phone.Tap(1);
            // The service stops only after the channel page has loaded, and Said drops what was
            // printed until then, so each later error comes from the page just shown.
            StopService();
            Said();

            phone.Tap(2);
            Assert.Contains("=== SmsPage ===", Screen);
            Assert.Contains("网络异常，请重试！", Said());
            phone.Back();
            Assert.Contains("=== ChannelPage ===", Screen);
            Assert.Contains("网络异常，请重试！", Said());
            phone.Back();
            Assert.Contains("=== MainPage ===", Screen);
            Assert.Contains("网络异常，请重试！", Said());
            Assert.False(phone.Closed);
        }

        [Fact]
        public void PagingAfterAFailedListLoadKeepsTheAppRunning()
        {
            StopService();
            phone.Tap(1);
            phone.Press("上一页");
            phone.Press("下一页");
            Assert.Contains("=== ChannelPage ===", Screen);
            Assert.False(phone.Closed);
        }
    }
}
