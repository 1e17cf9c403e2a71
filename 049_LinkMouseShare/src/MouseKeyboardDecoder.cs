using System.Collections.Generic;
using Link.Infrastructure.Models;
using Newtonsoft.Json;

namespace Link.MouseShare
{
    /// <summary>
    /// 把手机的鼠标键盘命令译成 SendInput 的输入:
    /// MouseMove {"X":int,"Y":int}(相对移动,像素);MouseLeftDown、MouseLeftUp、MouseLeftClick、
    /// MouseRightClick(无数据);MouseWheel int(120 = 向上一格);KeyPress int(虚拟键码,按下并抬起)。
    /// 其他命令返回 null;数据无效时返回空数组。
    /// </summary>
    public static class MouseKeyboardDecoder
    {
        public static NativeMethods.INPUT[] Decode(BaseCmd cmd)
        {
            var inputs = new List<NativeMethods.INPUT>();
            int value;
            switch (cmd.Action)
            {
                case "MouseMove":
                    MouseMoveModel move = null;
                    try
                    {
                        move = cmd.Data == null ? null : JsonConvert.DeserializeObject<MouseMoveModel>(cmd.Data.ToString());
                    }
                    catch (JsonException)
                    {
                    }
                    if (move != null)
                    {
                        inputs.Add(Mouse(NativeMethods.MOUSEEVENTF_MOVE, move.X, move.Y, 0));
                    }
                    break;
                case "MouseLeftDown":
                    inputs.Add(Mouse(NativeMethods.MOUSEEVENTF_LEFTDOWN, 0, 0, 0));
                    break;
                case "MouseLeftUp":
                    inputs.Add(Mouse(NativeMethods.MOUSEEVENTF_LEFTUP, 0, 0, 0));
                    break;
                case "MouseLeftClick":
                    inputs.Add(Mouse(NativeMethods.MOUSEEVENTF_LEFTDOWN, 0, 0, 0));
                    inputs.Add(Mouse(NativeMethods.MOUSEEVENTF_LEFTUP, 0, 0, 0));
                    break;
                case "MouseRightClick":
                    inputs.Add(Mouse(NativeMethods.MOUSEEVENTF_RIGHTDOWN, 0, 0, 0));
                    inputs.Add(Mouse(NativeMethods.MOUSEEVENTF_RIGHTUP, 0, 0, 0));
                    break;
                case "MouseWheel":
                    if (cmd.Data != null && int.TryParse(cmd.Data.ToString(), out value))
                    {
                        inputs.Add(Mouse(NativeMethods.MOUSEEVENTF_WHEEL, 0, 0, unchecked((uint)value)));
                    }
                    break;
                case "KeyPress":
                    if (cmd.Data != null && int.TryParse(cmd.Data.ToString(), out value) && value > 0 && value < 256)
                    {
                        inputs.Add(Key((ushort)value, 0));
                        inputs.Add(Key((ushort)value, NativeMethods.KEYEVENTF_KEYUP));
                    }
                    break;
                default:
                    return null;
            }
            return inputs.ToArray();
        }

        private static NativeMethods.INPUT Mouse(uint flags, int dx, int dy, uint data)
        {
            var input = new NativeMethods.INPUT();
            input.type = NativeMethods.INPUT_MOUSE;
            input.U.mi.dwFlags = flags;
            input.U.mi.dx = dx;
            input.U.mi.dy = dy;
            input.U.mi.mouseData = data;
            return input;
        }

        private static NativeMethods.INPUT Key(ushort vk, uint flags)
        {
            var input = new NativeMethods.INPUT();
            input.type = NativeMethods.INPUT_KEYBOARD;
            input.U.ki.wVk = vk;
            input.U.ki.dwFlags = flags;
            return input;
        }
    }

    /// <summary>
    /// 命令MouseMove的数据
    /// </summary>
    public class MouseMoveModel
    {
        public int X { get; set; }

        public int Y { get; set; }
    }
}
