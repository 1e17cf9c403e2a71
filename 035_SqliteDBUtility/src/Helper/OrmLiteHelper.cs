/*
 * A lazily created single instance whose Init sets OrmLite's global dialect provider to SQLite.
 * Double-checked locking makes concurrent first callers set it only once.
 */
using ServiceStack.OrmLite;
using System.Security.Cryptography;

namespace SqliteDBUtility.Helper
{
    public class OrmLiteHelper
    {
        private static OrmLiteHelper instance = null;
        private static readonly object lockObj = new object();
        /// <summary>
        /// Checked before and after taking the lock, so later calls skip the lock entirely.
        /// </summary>
        private bool inited = false;

        public static OrmLiteHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObj)
                    {
                        if (instance == null) 
                            instance = new OrmLiteHelper();
                    }                    
                }
                return instance;
            }
        }

        /// <summary>
        /// Private so that the only instance is the one handed out by Instance.
        /// </summary>
        private OrmLiteHelper()
        {
        }

        public void Init()
        {
            if (!inited)
            {
                lock (this)
                {
                    if (!inited)
                    {
                        OrmLiteConfig.DialectProvider = SqliteDialect.Provider;
                        inited = true;
                    }
                }
            }
        }       
    }
}
