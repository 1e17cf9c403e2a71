/*
 * Base for the per-type collections driven by the upload service; Add, TryUpload and Stop do
 * nothing unless overridden.
 */
using SqliteDBUtility.Dao;
using SqliteDBUtility.Models;

namespace SqliteDBUtility.Dal
{
    public abstract class CollectionBaseDal
    {        
        public virtual void Add(object data)
        {

        }

        public virtual void TryUpload()
        {

        }

        public virtual void Stop()
        {

        }
    }
}
