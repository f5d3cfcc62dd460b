/*
 * Maps one saved joke to a row of a LINQ to SQL table, so the data context can insert, track and
 * delete it. Each property setter does nothing when the value is unchanged. Otherwise it raises
 * PropertyChanging, stores the value, then raises PropertyChanged. This lets the context record
 * the original state before an edit and lets bound views refresh after it. A private version
 * column supports concurrency checks on update and delete.
 */
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace JokeDiggerContext
{
    [Table]
    public class JokeItem : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private int _jokeId;
        /// <summary>
        /// Identity key generated by the database. AutoSync.OnInsert copies the generated value
        /// back into this property once SubmitChanges inserts the row, so a new item reads 0 until
        /// then.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true, DbType = "INT NOT NULL Identity", CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int JokeId
        {
            get
            {
                return _jokeId;
            }
            set
            {
                if (_jokeId != value)
                {
                    // Changing is raised before the store and Changed after it, the same order in
                    // every setter of this class.
                    NotifyPropertyChanging("JokeId");
                    _jokeId = value;
                    NotifyPropertyChanged("JokeId");
                }
            }
        }

        private string _itemTabloidText; 
       /// <summary>
       /// Mapped as not nullable, like ItemText and ItemAuthor, so these three properties need a
       /// value before the row is submitted.
       /// </summary>
       [Column(CanBeNull = false)]
       public string ItemTabloidText
       {
           get
           {
                return _itemTabloidText;
           }
           set
           {
               if (_itemTabloidText != value)
               {
                   NotifyPropertyChanging("ItemTabloidText");
                   _itemTabloidText = value;
                   NotifyPropertyChanged("ItemTabloidText");
               }
           }
       }

        private string _itemText;
        [Column(CanBeNull = false)]
        public string ItemText
        {
            get
            {
                return _itemText;
            }
            set
            {
                if (_itemText != value)
                {
                    NotifyPropertyChanging("ItemText");
                    _itemText = value;
                    NotifyPropertyChanged("ItemText");
                }
            }
        }

        private string _itemAuthor;
        [Column(CanBeNull = false)]
        public string ItemAuthor
        {
            get
            {
                return _itemAuthor;
            }
            set
            {
                if (_itemAuthor != value)
                {
                    NotifyPropertyChanging("ItemAuthor");
                    _itemAuthor = value;
                    NotifyPropertyChanged("ItemAuthor");
                }
            }
        }

        private string _temp1;
        /// <summary>
        /// The three Temp columns set no CanBeNull, so as string columns they may stay null.
        /// </summary>
        [Column]
        public string Temp1
        {
            get
            {
                return _temp1;
            }
            set
            {
                if (_temp1 != value)
                {
                    NotifyPropertyChanging("Temp1");
                    _temp1 = value;
                    NotifyPropertyChanged("Temp1");
                }
            }
        }

        private string _temp2;
        [Column]
        public string Temp2
        {
            get
            {
                return _temp2;
            }
            set
            {
                if (_temp2 != value)
                {
                    NotifyPropertyChanging("Temp2");
                    _temp2 = value;
                    NotifyPropertyChanged("Temp2");
                }
            }
        }

        private string _temp3;
        [Column]
        public string Temp3
        {
            get
            {
                return _temp3;
            }
            set
            {
                if (_temp3 != value)
                {
                    NotifyPropertyChanging("Temp3");
                    _temp3 = value;
                    NotifyPropertyChanged("Temp3");
                }
            }
        }

        /// <summary>
        /// Row version kept by the database and refreshed by LINQ to SQL after each submit. Updates
        /// and deletes compare this value instead of every column, so a change stored elsewhere
        /// since loading raises a conflict at submit.
        /// </summary>
        [Column(IsVersion = true)]
        private System.Data.Linq.Binary _version;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangingEventHandler PropertyChanging;
        /// <summary>
        /// LINQ to SQL listens for this event to keep a copy of the original values, which it then
        /// uses to work out what to update.
        /// </summary>
        private void NotifyPropertyChanging(string propertyName)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }
    }
}
