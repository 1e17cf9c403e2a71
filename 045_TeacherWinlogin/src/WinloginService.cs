using System;
using System.ServiceModel;
using ProcessService.Interfaces;

namespace TeacherWinlogin
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WinloginService : IWinloginService
    {
        private readonly Guid childID;
        private readonly Guid mainID;

        public WinloginService(Guid childID, Guid mainID)
        {
            this.childID = childID;
            this.mainID = mainID;
        }

        /// <summary>
        /// Answers with the child ID only to the main program that started this helper.
        /// </summary>
        public Guid HeartBeat(Guid mainID)
        {
            return mainID == this.mainID ? this.childID : Guid.Empty;
        }
    }
}
