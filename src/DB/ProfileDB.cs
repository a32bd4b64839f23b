using Android.Content;
using Fentevex.Models;
using SQLite;

namespace Fentevex.DB
{
    /// <summary>
    /// The signed-in studio's profile, kept in an SQLite database in the app's files folder. Only
    /// one profile is stored: the default one.
    /// </summary>
    class ProfileDB
    {
        private readonly string dbPath;

        public ProfileDB(Context context)
        {
            dbPath = System.IO.Path.Combine(context.FilesDir.AbsolutePath, "profile.db3");
        }

        public void createProfile()
        {
            using (var db = new SQLiteConnection(dbPath))
            {
                db.CreateTable<Profile>();
            }
        }

        /// <summary>
        /// Saves the profile as the default one, in place of any stored before.
        /// </summary>
        public void store(Profile profile)
        {
            using (var db = new SQLiteConnection(dbPath))
            {
                db.RunInTransaction(() =>
                {
                    db.DeleteAll<Profile>();
                    db.Insert(profile);
                });
            }
        }

        /// <summary>
        /// The stored default profile, or null when there is none.
        /// </summary>
        public Profile getDefault()
        {
            using (var db = new SQLiteConnection(dbPath))
            {
                return db.Table<Profile>().FirstOrDefault();
            }
        }

        public void delete(Profile profile)
        {
            using (var db = new SQLiteConnection(dbPath))
            {
                db.Execute("DELETE FROM Profile WHERE StudioUniqueId = ?", profile.StudioUniqueId);
            }
        }
    }
}
