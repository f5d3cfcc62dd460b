/*
 * Tests the favourites pages on three jokes saved through the app's own screens. The constructor
 * opens the first channel's first joke, saves it and the next two, goes back to the main page,
 * opens the favourites and clears what was printed. Each test therefore starts on the favourites
 * list and sees only its own messages.
 */
using System.Linq;
using Xunit;

namespace JokeDigger.Tests
{
    public class FavouriteTests : Phone
    {
        // Saves the first three jokes of the first channel (34, 15 and 36 characters long) and opens
        // the favourites.
        public FavouriteTests()
        {
            phone.Tap(1);
            phone.Tap(1);
            phone.Press("收藏");
            phone.Press("下一条");
            phone.Press("收藏");
            phone.Press("下一条");
            phone.Press("收藏");
            phone.Back();
            phone.Back();
            phone.Press("收藏");
            Said();
        }

        [Fact]
        public void FavouritesListTheirPreviewsAndOpenTheTappedOne()
        {
            // The 15-character joke shows whole before the dots, while the 36-character one below
            // keeps only its first 35 characters, dropping the final full stop.
            Assert.Contains("  2. 今天减肥第一天，先吃饱了再说。...", Screen);
            Assert.Contains("  3. 医生说我需要多运动，于是我把遥控器放在了电视机旁边，每次换台都要走过去...", Screen);

            phone.Tap(3);
            Assert.Contains("=== FavoriteSmsPage ===", Screen);
            Assert.Contains("医生说我需要多运动，于是我把遥控器放在了电视机旁边，每次换台都要走过去。", Screen);
            Assert.Contains("作者:小李", Screen);
        }

        [Fact]
        public void FavouriteStepsThroughTheListAndStopsAtEitherEnd()
        {
            // Saved order is 小王, 阿明, 小李; stepping back from the first or forward past the last
            // leaves the joke shown.
            phone.Tap(1);
            phone.Press("上一条");
            Assert.Contains("作者:小王", Screen);
            phone.Press("下一条");
            phone.Press("下一条");
            phone.Press("下一条");
            Assert.Contains("作者:小李", Screen);
            phone.Press("上一条");
            Assert.Contains("作者:阿明", Screen);
        }

        [Fact]
        public void DeleteRemovesTheFavouriteOnScreenForGoodAndNothingOnceEmpty()
        {
            phone.Tap(1);
            phone.Press("删除");
            Assert.Contains("作者:阿明", Screen);
            phone.Press("下一条");
            // Deleting the last favourite shows the one before it, so only 阿明 is left after the
            // restart.
            phone.Press("删除");
            Assert.Contains("作者:阿明", Screen);

            Restart();
            Assert.Equal(new[] { "作者:阿明" }, App.ViewModel.AllJokeItems.Select(j => j.ItemAuthor));
            phone.Press("收藏");
            phone.Tap(1);
            Said();
            phone.Press("删除");
            Assert.Contains("收藏夹为空，请返回信息频道重新添加信息！", Said());
            phone.Press("下一条");
            phone.Press("删除");
            Assert.Equal("", Said());
            Assert.False(phone.Closed);
        }

        [Fact]
        public void SendComposesTheFavouritesText()
        {
            phone.Tap(2);
            phone.Press("发送");
            Assert.Equal("[SMS] 今天减肥第一天，先吃饱了再说。", Said().Trim());
        }
    }
}
