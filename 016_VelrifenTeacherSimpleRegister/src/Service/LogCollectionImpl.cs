using SqliteDBUtility.Dal;
using SqliteDBUtility.Dao;
using SqliteDBUtility.Models;
using SqliteDBUtility.Service;
using System;
using System.IO;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Register.Models;

namespace Velrifen.TeacherSimple.Register.Service
{
    /// <summary>
    /// Queues the module's records in SQLite under Data beside the exe (Data\test in test mode);
    /// the base service's thread uploads them. Activation records go to the school server through
    /// ActivateCodeAdaptorPart1 and are deleted once it takes them. The server offers no call for
    /// start records, so those are only kept.
    /// </summary>
    public class LogCollectionImpl : LogCollectionBaseService
    {
        public LogCollectionImpl(bool isTest)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            if (isTest)
            {
                dir = Path.Combine(dir, "test");
            }
            Directory.CreateDirectory(dir);
            string url = OptionMgr.Instance.GetSettings<NetOption>().AdaptHttpUrl;
            dic.Add(typeof(RegisterLogInfo), new RegisterLogDal(new CollectionBaseDao<RegisterLogInfo>(dir), new ActivateCodeAdaptorPart1(url)));
            dic.Add(typeof(ApplicationStartInfo), new StoreDal<ApplicationStartInfo>(new CollectionBaseDao<ApplicationStartInfo>(dir)));
        }

        public void Add(CollectionBaseInfo record)
        {
            dic[record.GetType()].Add(record);
        }
    }

    class StoreDal<T> : CollectionBaseDal where T : CollectionBaseInfo, new()
    {
        protected readonly CollectionBaseDao<T> dao;

        public StoreDal(CollectionBaseDao<T> dao)
        {
            this.dao = dao;
        }

        public override void Add(object data)
        {
            dao.Add((T)data);
        }
    }

    /// <summary>
    /// Sends the oldest activation record each round. After a failure, or with nothing queued, it
    /// waits 30 s before looking again; a new record ends the wait.
    /// </summary>
    class RegisterLogDal : StoreDal<RegisterLogInfo>
    {
        private readonly ActivateCodeAdaptorPart1 adaptor;
        private DateTime nextTry = DateTime.MinValue;
        private volatile bool added;

        public RegisterLogDal(CollectionBaseDao<RegisterLogInfo> dao, ActivateCodeAdaptorPart1 adaptor)
            : base(dao)
        {
            this.adaptor = adaptor;
        }

        public override void Add(object data)
        {
            base.Add(data);
            added = true;
        }

        public override void TryUpload()
        {
            if (!added && DateTime.Now < nextTry)
            {
                return;
            }
            added = false;
            RegisterLogInfo info = dao.GetNext(0);
            bool uploaded = false;
            if (info != null)
            {
                try
                {
                    uploaded = adaptor.UploadActivatedData(info.RegisterCode, null, null, null, info.ActivatedTime);
                }
                catch { }
            }
            if (uploaded)
            {
                dao.Delete(info.ID);
                nextTry = DateTime.MinValue;
            }
            else
            {
                nextTry = DateTime.Now.AddSeconds(30);
            }
        }

        public override void Stop()
        {
            adaptor.Stop();
        }
    }
}
