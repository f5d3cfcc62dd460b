/*
 * Tests the favourites store directly, without the app's pages, against a database file in a fresh
 * current-directory folder. NewDatabase starts a new folder, confirms no database is there,
 * creates one through JokeDateContext and returns an OperateDB from Reopen. Each Reopen builds a
 * new OperateDB and loads its collections from the file, as the next start would, so it shows what
 * was stored rather than what stayed in memory.
 */
using System;
using System.Linq;
using JokeDiggerContext;
using JokeOperateDB;
using Xunit;

namespace JokeDigger.Tests
{
    public class DatabaseTests
    {
        // The connection string that App uses.
        const string ConnectionString = "Data Source=isostore:/JokeDigger.sdf";

        static OperateDB NewDatabase()
        {
            Isostore.New();
            using (var db = new JokeDateContext(ConnectionString))
            {
                Assert.False(db.DatabaseExists());
                db.CreateDatabase();
            }
            return Reopen();
        }

        // What the next start of the app loads.
        static OperateDB Reopen()
        {
            var favourites = new OperateDB(ConnectionString);
            favourites.LoadCollectionsFromDatabase();
            return favourites;
        }

        static JokeItem Joke(string text)
        {
            return new JokeItem { ItemText = text, ItemTabloidText = text + "...", ItemAuthor = "作者:小王" };
        }

        [Fact]
        public void FavouritesAreKeptAcrossStartsAndDeletedForGood()
        {
            OperateDB favourites = NewDatabase();
            favourites.AddJokeItem(Joke("第一条"));
            favourites.AddJokeItem(Joke("第二条"));
            Assert.NotEqual(favourites.AllJokeItems[0].JokeId, favourites.AllJokeItems[1].JokeId);

            OperateDB next = Reopen();
            Assert.Equal(new[] { "第一条", "第二条" }, next.AllJokeItems.Select(j => j.ItemText));
            next.DeleteJokeItem(next.AllJokeItems[0]);

            Assert.Equal(new[] { "第二条" }, Reopen().AllJokeItems.Select(j => j.ItemText));
        }

        [Fact]
        public void AJokeMissingARequiredColumnIsNotSaved()
        {
            OperateDB favourites = NewDatabase();
            JokeItem joke = Joke("第三条");
            joke.ItemAuthor = null;

            // A save that throws must leave both the in-memory list and the stored rows empty.
            Assert.ThrowsAny<Exception>(() => favourites.AddJokeItem(joke));
            Assert.Empty(favourites.AllJokeItems);
            Assert.Empty(Reopen().AllJokeItems);
        }
    }
}
