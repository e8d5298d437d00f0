/*
 * Generic base for the table DAOs: each instance owns its own DBModelContext, Add and Del only
 * stage changes, nothing reaches the database until Save, and Dispose releases the context.
 */
using System;
using DBModel;

namespace ShareTable.DAO
{
    public class baseDAO<T> : IDisposable where T : class
    {
        protected DBModelContext db = new DBModelContext();

        public void Add(T item)
        {
            db.Set<T>().Add(item);
        }

        public void Del(T item)
        {
            db.Set<T>().Remove(item);
        }

        public void Save()
        {
            db.SaveChanges();
        }

        public void Dispose()
        {
            db.Dispose();
        }
    }
}
