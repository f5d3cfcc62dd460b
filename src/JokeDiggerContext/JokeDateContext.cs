/*
 * LINQ to SQL context over a connection string, exposing saved JokeItem rows as the Items table.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

using JokeDigger;

namespace JokeDiggerContext
{
    public class JokeDateContext:DataContext
    {

        public JokeDateContext(string connectionString) : base(connectionString) {

        }

        public Table<JokeItem> Items;
    }

}
