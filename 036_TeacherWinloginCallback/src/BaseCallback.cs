using System.ServiceModel;

namespace TeacherWinlogin.Callback
{
    /// <summary>
    /// Base of the helper's callback clients.
    /// </summary>
    public abstract class BaseCallback
    {
        /// <summary>
        /// Closes the channel factory, or aborts it when it is faulted or closing fails.
        /// </summary>
        protected void CloseChannel(ICommunicationObject channel)
        {
            try
            {
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
            catch
            {
                channel.Abort();
            }
        }
    }
}
