using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using Link.Infrastructure.Models;
using Link.Infrastructure.Modules;
using Microsoft.Practices.Prism.Modularity;
using UIUtility;

namespace Link.MouseShare
{
    /// <summary>
    /// 手机当鼠标键盘:命令(见MouseKeyboardDecoder)译成输入后由SendInput送给系统。
    /// 连接断开时,若左键仍按着,则抬起。
    /// </summary>
    [ModuleExExport(typeof(MouseKeyboardModule), typeof(MouseKeyboardModule))]
    [Export(typeof(ILinkBaseModule))]
    [Export(typeof(MouseKeyboardModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MouseKeyboardModule : ILinkBaseModule, IModule
    {
        private readonly object lockObj = new object();
        private bool leftDown;

        public bool OnReceiveCmd(AssistantContext context, BaseCmd cmd)
        {
            NativeMethods.INPUT[] inputs = MouseKeyboardDecoder.Decode(cmd);
            if (inputs == null)
            {
                return false;
            }
            lock (lockObj)
            {
                if (cmd.Action == "MouseLeftDown")
                {
                    leftDown = true;
                }
                else if (cmd.Action == "MouseLeftUp" || cmd.Action == "MouseLeftClick")
                {
                    leftDown = false;
                }
                Send(inputs);
            }
            return true;
        }

        public void OnStop(AssistantContext context)
        {
            lock (lockObj)
            {
                if (leftDown)
                {
                    leftDown = false;
                    Send(MouseKeyboardDecoder.Decode(new BaseCmd() { Action = "MouseLeftUp" }));
                }
            }
        }

        private static void Send(NativeMethods.INPUT[] inputs)
        {
            if (inputs.Length > 0)
            {
                NativeMethods.SendInput((uint)inputs.Length, inputs, Marshal.SizeOf(typeof(NativeMethods.INPUT)));
            }
        }

        public void Initialize()
        {
        }
    }
}
