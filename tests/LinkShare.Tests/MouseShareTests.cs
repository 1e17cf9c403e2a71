using Link.Infrastructure.Models;
using Link.MouseShare;
using Newtonsoft.Json;
using Xunit;

namespace LinkShare.Tests
{
    public class MouseShareTests
    {
        // Commands arrive as JSON, so Data is a JToken as in the kernel.
        private static BaseCmd Cmd(string json)
        {
            return JsonConvert.DeserializeObject<BaseCmd>(json);
        }

        [Fact]
        public void MouseCommandsBecomeMouseInputs()
        {
            var move = MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"MouseMove\",\"Data\":{\"X\":-5,\"Y\":7}}"));
            Assert.Single(move);
            Assert.Equal(NativeMethods.INPUT_MOUSE, move[0].type);
            Assert.Equal(NativeMethods.MOUSEEVENTF_MOVE, move[0].U.mi.dwFlags);
            Assert.Equal(-5, move[0].U.mi.dx);
            Assert.Equal(7, move[0].U.mi.dy);

            var click = MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"MouseRightClick\"}"));
            Assert.Equal(new[] { NativeMethods.MOUSEEVENTF_RIGHTDOWN, NativeMethods.MOUSEEVENTF_RIGHTUP }, new[] { click[0].U.mi.dwFlags, click[1].U.mi.dwFlags });

            var wheel = MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"MouseWheel\",\"Data\":-120}"));
            Assert.Equal(NativeMethods.MOUSEEVENTF_WHEEL, wheel[0].U.mi.dwFlags);
            Assert.Equal(-120, unchecked((int)wheel[0].U.mi.mouseData));
        }

        [Fact]
        public void KeyPressBecomesKeyDownThenUp()
        {
            var key = MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"KeyPress\",\"Data\":39}"));
            Assert.Equal(2, key.Length);
            Assert.Equal(NativeMethods.INPUT_KEYBOARD, key[0].type);
            Assert.Equal((ushort)39, key[0].U.ki.wVk);
            Assert.Equal(0u, key[0].U.ki.dwFlags);
            Assert.Equal((ushort)39, key[1].U.ki.wVk);
            Assert.Equal(NativeMethods.KEYEVENTF_KEYUP, key[1].U.ki.dwFlags);
        }

        [Fact]
        public void OtherCommandsPassOnAndBadDataSendsNothing()
        {
            Assert.Null(MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"PhotoShare\",\"Data\":1}")));
            Assert.False(new MouseKeyboardModule().OnReceiveCmd(new AssistantContext(), Cmd("{\"Action\":\"PhotoShare\",\"Data\":1}")));

            Assert.Empty(MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"KeyPress\",\"Data\":\"x\"}")));
            Assert.Empty(MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"KeyPress\",\"Data\":300}")));
            Assert.Empty(MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"MouseMove\",\"Data\":\"oops\"}")));
            Assert.Empty(MouseKeyboardDecoder.Decode(Cmd("{\"Action\":\"MouseWheel\"}")));
        }
    }
}
