/*
 * Renders PDF pages to JPG by running Ghostscript in-process. The constructor loads the 32- or
 * 64-bit DLL matching the process. Each conversion builds a command line, marshals it into a
 * pinned native argv array, runs one interpreter instance over it and then tears the instance
 * down. The whole conversion happens inside gsapi_init_with_args because the arguments include
 * -dBATCH and -dNOPAUSE.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace OfficeUtility.PdfSupport
{
    public class GhostScriptConvert
    {
        private GhostScript32 ghostScript32;
        private GhostScript64 ghostScript64;
        /// <summary>
        /// Read once in the constructor and used on every call to pick which class's entry points
        /// to call.
        /// </summary>
        private bool is64BitProcess;
        /// <summary>
        /// Ghostscript's gs_error_Quit, returned when the interpreter quits normally.
        /// </summary>
        private const int GsErrorQuit = -101;

        public GhostScriptConvert(string catalog)
        {
            is64BitProcess = Environment.Is64BitProcess;
            if (is64BitProcess == true)
            {
                ghostScript64 = new GhostScript64(catalog);
            }
            else
            {
                ghostScript32 = new GhostScript32(catalog);
            }
        }

        /// <summary>
        /// 将字符串转换为以0结尾的单字节序列
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns>以0结尾的字节序列</returns>
        private byte[] StringToAnsiZ(string str)
        {
            // The string is encoded in the system ANSI code page and a 0 byte is appended; for
            // example, "-q" becomes the three bytes 0x2D 0x71 0x00.
            byte[] ansi = System.Text.Encoding.Default.GetBytes(str);
            int len = ansi.Length;
            byte[] Buf = new byte[len + 1];
            for (int i = 0; i < len; i++)
            {
                byte ch = ansi[i];
                Buf[i] = ch;
            }
            Buf[len] = 0;
            return (Buf);
        }

        public void ConvertPDF2Image(string tempPdf, string tempImage, int page, int resolution)
        {
            // Passing the same page as first and last makes Ghostscript render exactly one page
            // into tempImage.
            Convert(tempPdf, tempImage, page, page, resolution);
        }

        /// <summary>
        /// 转换PDF文件到图片文件
        /// </summary>
        /// <param name="inputFile">PDF文件名</param>
        /// <param name="outputFile">图片文件名</param>
        /// <param name="firstPage">开始页码</param>
        /// <param name="lastPage">结束页码</param>
        /// <param name="resolution">分辨率</param>
        private void Convert(string inputFile, string outputFile, int firstPage, int lastPage, int resolution)
        {
            int ret;
            IntPtr gsInstancePtr = IntPtr.Zero;

            string[] gsArgsStr = GetGeneratedArgs(inputFile, outputFile, firstPage, lastPage, resolution);

            int argsCnt;
            object[] gsArgsObj;
            IntPtr[] gsArgs;
            GCHandle[] gsMems;
            argsCnt = gsArgsStr.Length;
            gsArgsObj = new object[argsCnt];
            gsArgs = new IntPtr[argsCnt];
            gsMems = new GCHandle[argsCnt];
            // Each argument, and then the array of their addresses, is pinned so the garbage
            // collector cannot move them while native code reads them as a char* array.
            for (int i = 0; i < argsCnt; i++)
            {
                gsArgsObj[i] = StringToAnsiZ(gsArgsStr[i]);//将每个字符串字节序列后添加字节0x00
                gsMems[i] = GCHandle.Alloc(gsArgsObj[i], GCHandleType.Pinned);
                gsArgs[i] = gsMems[i].AddrOfPinnedObject();
            }

            GCHandle gcargs = default(GCHandle);
            gcargs = GCHandle.Alloc(gsArgs, GCHandleType.Pinned);
            IntPtr argsp = gcargs.AddrOfPinnedObject();

            IntPtr caller_handle = IntPtr.Zero;

            try
            {
                if (is64BitProcess == true)
                {
                    ret = GhostScript64.gsapi_new_instance(out gsInstancePtr, out caller_handle);
                }
                else
                {
                    ret = GhostScript32.gsapi_new_instance(out gsInstancePtr, out caller_handle);
                }
                if (ret < 0)
                {
                    throw new ExternalException("gsapi_new_instance failed", ret);
                }

                if (is64BitProcess == true)
                {
                    ret = GhostScript64.gsapi_init_with_args(gsInstancePtr, argsCnt, argsp);
                }
                else
                {
                    ret = GhostScript32.gsapi_init_with_args(gsInstancePtr, argsCnt, argsp);
                }
                if (ret < 0 && ret != GsErrorQuit)
                {
                    throw new ExternalException("gsapi_init_with_args failed", ret);
                }
            }
            finally
            {
                // The handles are freed and the instance is exited and deleted in finally, so this
                // happens even if the init call throws.
                for (int i = 0; i < argsCnt; i++)
                {
                    gsMems[i].Free();
                }
                gcargs.Free();

                if (gsInstancePtr != IntPtr.Zero)
                {
                    if (is64BitProcess == true)
                    {
                        GhostScript64.gsapi_exit(gsInstancePtr);
                        GhostScript64.gsapi_delete_instance(gsInstancePtr);
                    }
                    else
                    {
                        GhostScript32.gsapi_exit(gsInstancePtr);
                        GhostScript32.gsapi_delete_instance(gsInstancePtr);
                    }
                }
            }
        }

        /// <summary>
        /// 获取GhostScript工具的参数
        /// </summary>
        /// <param name="inputFile">PDF文件名</param>
        /// <param name="outputFile">图片文件名</param>
        /// <param name="firstPage">开始页码</param>
        /// <param name="lastPage">结束页码</param>
        /// <param name="resolution">分辨率</param>
        /// <returns>工具参数</returns>
        private string[] GetGeneratedArgs(string inputFile, string outputFile, int firstPage, int lastPage, int resolution)
        {
            ArrayList list = new ArrayList();
            // Without a positive resolution, no -r argument is passed and Ghostscript uses its own
            // default; with 150 it adds -r150x150.
            if (resolution > 0)
            {
                list.Add("-r" + resolution + "x" + resolution);
            }

            // 17 counts the 15 fixed slots plus output and input, and a -r argument adds one more.
            // For example, resolution 150 gives 18 slots, with -r at 15, output at 16 and input at
            // 17.
            int size = 17; // Arg count;

            int resArgs = list.Count;

            string[] argu = new string[size + list.Count];

            // Ghostscript ignores argv[0], as with a program name on a command line.
            argu[0] = "pdf2img";
            argu[1] = "-dNOPAUSE";
            argu[2] = "-dBATCH";
            argu[3] = "-dPARANOIDSAFER";
            argu[4] = "-sDEVICE=jpeg";
            argu[5] = "-q";
            argu[6] = "-dQUIET";
            argu[7] = "-dNOPROMPT";
            argu[8] = "-dMaxBitmap=500000000";
            argu[9] = string.Format("-dFirstPage={0}", firstPage);
            argu[10] = string.Format("-dLastPage={0}", lastPage);
            argu[11] = "-dAlignToPixels=0";
            argu[12] = "-dGridFitTT=0";
            argu[13] = "-dTextAlphaBits=4";
            argu[14] = "-dGraphicsAlphaBits=4";
            for (int i = 0; i < resArgs; i++)
            {
                argu[15 + i] = (string)list[i];
            }
            argu[15 + resArgs] = string.Format("-sOutputFile={0}", outputFile);
            // The input file comes last, after all options, so those options apply to it.
            argu[16 + resArgs] = string.Format("{0}", inputFile);
            return argu;
        }
    }
}
