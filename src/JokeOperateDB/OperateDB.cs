/*
 * Keeps an observable in-memory list of saved jokes in step with the table behind JokeDateContext.
 * LoadCollectionsFromDatabase must run first, because AllJokeItems is null until then and
 * AddJokeItem adds to it. Adds and deletes each submit at once, while SaveChangesToDB commits
 * edits made to items already loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Data.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using JokeDiggerContext;

namespace JokeOperateDB
{
    public class OperateDB : INotifyPropertyChanged
    {
        private JokeDateContext jokeDB;
        private ObservableCollection<JokeItem> _allJokeItems;

        public OperateDB(string jokeDBConnectionString)
        {
            jokeDB = new JokeDateContext(jokeDBConnectionString);
        }

        public ObservableCollection<JokeItem> AllJokeItems
        {
            get
            {
                return _allJokeItems;
            }
            set
            {
                _allJokeItems = value;
                NotifyPropertyChanged("AllJokeItems");
            }
        }
        public void SaveChangesToDB()
        {
            jokeDB.SubmitChanges();
        }
        public void LoadCollectionsFromDatabase()
        {
            var jokeItemsInDB = from JokeItem joke in jokeDB.Items
                                select joke;
            // Replacing the collection goes through the setter, which raises the AllJokeItems
            // change so bound views take the new list.
            AllJokeItems = new ObservableCollection<JokeItem>(jokeItemsInDB);
        }
        public void AddJokeItem(JokeItem newJokeItem)
        {
            jokeDB.Items.InsertOnSubmit(newJokeItem);
            jokeDB.SubmitChanges();
            // The item is added only after the submit, so it already carries its generated JokeId
            // when views see it.
            AllJokeItems.Add(newJokeItem);
        }
        public void DeleteJokeItem(JokeItem jokeForDelete)
        {
            AllJokeItems.Remove(jokeForDelete);
            jokeDB.Items.DeleteOnSubmit(jokeForDelete);
            jokeDB.SubmitChanges();
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
