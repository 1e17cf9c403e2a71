using System;
using System.Runtime.InteropServices;

namespace Velrifen.TeacherSimple.VoiceAssistant.MyUtility
{
    /// <summary>
    /// Makes an audio endpoint the Windows default device for every role (console, multimedia,
    /// communications) through the system's policy-config COM object, so the local recognizers,
    /// which listen on the default capture device, hear the chosen microphone. Call Init, then
    /// Swith, then Release.
    /// </summary>
    public class AudioSwitcherShell
    {
        private IPolicyConfig policyConfig;

        public void Init()
        {
            policyConfig = (IPolicyConfig)new PolicyConfigClient();
        }

        public void Swith(string deviceId)
        {
            for (int role = 0; role < 3; role++)
            {
                Marshal.ThrowExceptionForHR(policyConfig.SetDefaultEndpoint(deviceId, role));
            }
        }

        public void Release()
        {
            if (policyConfig != null)
            {
                Marshal.ReleaseComObject(policyConfig);
                policyConfig = null;
            }
        }

        [ComImport, Guid("870af99c-171d-4f9e-af0d-e63df40c2bc9")]
        private class PolicyConfigClient
        {
        }

        /// <summary>
        /// Only SetDefaultEndpoint is called; the methods before it hold their vtable slots.
        /// </summary>
        [ComImport, Guid("f8679f50-850a-41cf-9c72-430f290290c8"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IPolicyConfig
        {
            [PreserveSig] int GetMixFormat();
            [PreserveSig] int GetDeviceFormat();
            [PreserveSig] int ResetDeviceFormat();
            [PreserveSig] int SetDeviceFormat();
            [PreserveSig] int GetProcessingPeriod();
            [PreserveSig] int SetProcessingPeriod();
            [PreserveSig] int GetShareMode();
            [PreserveSig] int SetShareMode();
            [PreserveSig] int GetPropertyValue();
            [PreserveSig] int SetPropertyValue();
            [PreserveSig] int SetDefaultEndpoint([MarshalAs(UnmanagedType.LPWStr)] string deviceId, int role);
        }
    }
}
