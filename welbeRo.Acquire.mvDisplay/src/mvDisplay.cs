/*
 * Declares P/Invoke bindings for the native mvDisplay library, plus enums for pixel format,
 * display mode and interpolation. mvDispInit takes a window handle and returns a pDisp handle. The
 * other mvDisp* functions and mvSetInterpolationMode take that handle first, and mvDispDeinit
 * takes the same handle.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.CompilerServices;

namespace welbeRo.Acquire.mvDisplay
{
    /// <summary>
    /// StandardModule lets Visual Basic callers use these members without the class name; C#
    /// callers still write mvDisplay.mvDispInit and so on.
    /// </summary>
    [StandardModule]
    public sealed class mvDisplay
    {
        // --- Enums ---
        public enum TFormatFlags
        {
            /// <summary>
            /// An enum is marshalled as its underlying int, so mvDispSetImageEx receives these
            /// exact numbers as its format argument; none of them may be renumbered.
            /// </summary>
            ffRGB888xPacked = 0,
            ffRGB888xPlanar = 1,
            ffMono = 2,
            ffYUY2 = 3,
            ffYUV422Planar = 4,
            ffRGB2BytePacked = 5,
            ffUYVY = 6,
            ffMonoPacked_V2 = 7,
            ffBGR888xPacked = 8,
            ffUYV444 = 9,
            ffYUV444 = 10,
            ffBGR2BytePacked_V2 = 11
        }

        /// <summary>
        /// Passed by number to mvDispSetDisplayMode.
        /// </summary>
        public enum TDisplayMode
        {
            DM_Default = 0,
            DM_Fastest = 1,
            DM_DDrawOverlay = 2,
            DM_FullScreen = 3
        }

        /// <summary>
        /// Passed by number to mvSetInterpolationMode.
        /// </summary>
        public enum TInterpolationMode
        {
            IM_NEAREST_NEIGHBOUR = 0,
            IM_LINEAR = 1,
            IM_CUBIC = 2
        }

        // --- Imports ---
        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int mvInitDisplayWindow([MarshalAs(UnmanagedType.VBByRefStr)] ref string title);

        /// <summary>
        /// Each import sets SetLastError, so Marshal.GetLastWin32Error can read the error right
        /// after a call; ExactSpelling stops the runtime from also trying A or W suffixed entry
        /// names.
        /// </summary>
        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern void mvShowDisplayWindow(IntPtr hDisp);

        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern void mvDestroyImageWindow(IntPtr hDisp);

        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int mvGetDisplayStructure(IntPtr hDisp);

        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern IntPtr mvDispInit(IntPtr hwnd);

        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern void mvDispDeinit(IntPtr pDisp);

        /// <summary>
        /// pData crosses as a bare address, so the buffer must stay unmoved and alive while the
        /// native code reads it.
        /// </summary>
        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int mvDispSetImage(IntPtr pDisp, IntPtr pData, int width, int height, int bpp, int pitch);

        /// <summary>
        /// A marshalled C array carries no length, which is why sizeDataArray passes the entry
        /// count alongside pDataArray.
        /// </summary>
        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int mvDispSetImageEx(IntPtr pDisp, IntPtr[] pDataArray, int sizeDataArray, TFormatFlags format, int width, int height, int bpp, int pitch);

        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern void mvDispUpdate(IntPtr pDisp);

        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int mvSetInterpolationMode(IntPtr pDisp, TInterpolationMode interpolationMode);

        /// <summary>
        /// Both rectangle setters take left, top, width and height as plain ints; the marshaller
        /// adds no range checks.
        /// </summary>
        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern void mvDispSetDisplayRectangle(IntPtr pDisp, int left, int top, int width, int height);

        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern void mvDispSetBitmapRectangle(IntPtr pDisp, int left, int top, int width, int height);

        [DllImport("mvDisplay", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern void mvDispSetDisplayMode(IntPtr pDisp, TDisplayMode mode);
    }
}
