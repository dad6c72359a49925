/*
 * Computes a checksum over the colours of a rectangle on the desktop or in a given window. The
 * rectangle is shifted by the offset for the current coordinate mode and copied with BitBlt into a
 * memory bitmap. GetDIBits then reads it out as 32-bit pixels, and the red, green and blue bytes
 * of every step-th pixel in each direction are folded into an Adler-32 style sum. All of this runs
 * under the lock shared with cfDLLCall; the result stays -1 if a GDI step fails, and the handles
 * are released at the end either way.
 */
using System;
using System.Linq;
using static Sputnik.WinFuncs;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class cfPixelChecksum : COREFunction
    {
        public override String Name
        {
            get { return "PixelChecksum"; }
        }

        public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
        {
            //PixelChecksum, x1, y1, x2, y2 [, stepping [, winhandle]]

            lock (cfDLLCall.myLock)
            {

                if (Params.Count() != 4 && Params.Count() != 5 && Params.Count() != 6)
                {
                    mystack.RaiseError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT,
                        Name + " " + DEFAULT_STRINGS.DEFAULT_WRONG_PARAM_COUNT_ERROR
                        );
                    return;
                }

                // This -1 remains the result when any capture step fails; it is replaced by the
                // checksum only on success.
                RS.sv.setL(-1);

                UInt32 paramCount = (UInt32)Params.Count();
                Byte r = 0, g = 0, b = 0;
                RECT ScreenRect = new RECT();
                Int32 step = 1;
                POINT offsetPoint = new POINT();
                bool bErr = false;
                Int64 crc = 1, s1 = 0, s2 = 0;

                ScreenRect.Left = (Int32)Params[0].execute(paramStack).svGetLong();
                ScreenRect.Top = (Int32)Params[1].execute(paramStack).svGetLong();
                ScreenRect.Right = (Int32)Params[2].execute(paramStack).svGetLong();
                ScreenRect.Bottom = (Int32)Params[3].execute(paramStack).svGetLong();

                // The same offset is added to all four edges, so the rectangle moves without
                // changing size.
                WinFuncs.MouseAndCursor.GetCoordPixelMode(WinFuncs.CoordPixelMode, out offsetPoint);
                ScreenRect.Left += offsetPoint.X;
                ScreenRect.Top += offsetPoint.Y;
                ScreenRect.Right += offsetPoint.X;
                ScreenRect.Bottom += offsetPoint.Y;

                if (paramCount >= 5)
                    step = (Int32)Params[4].execute(paramStack).svGetLong(); //stepping param for pixel checksum

                // Steps below 1 are clamped to 1 so the loops always advance; a step of 2 samples
                // every other row and column.
                if (step < 1)
                    step = 1;

                // The width is Right minus Left, so Left 10 and Right 20 give 10 columns; the
                // right and bottom edges are excluded.
                Int32 len_x = ScreenRect.Right - ScreenRect.Left;
                Int32 len_y = ScreenRect.Bottom - ScreenRect.Top;
                IntPtr handle_window_source = IntPtr.Zero;
                if (paramCount >= 6) //window handle param for image source
                {
                    // The sixth argument is resolved to a window handle; without it the desktop
                    // window is the source.
                    WinFuncs.DLG.cfDLLCall_getHandle(out handle_window_source, Params[5].execute(paramStack).svGetLong());
                }
                else //windowless source (like desktop)
                    handle_window_source = WinFuncs.User32.GetDesktopWindow();


                if (IntPtr.Zero == handle_window_source)
                {
                    bErr = true;
                }
                IntPtr handle_DC_source = WinFuncs.User32.GetDC(handle_window_source);

                if (IntPtr.Zero == handle_window_source)
                {
                    bErr = true;
                }
                IntPtr handle_DC_Source = WinFuncs.Gdi32.CreateCompatibleDC(handle_DC_source);

                if (IntPtr.Zero == handle_window_source)
                {
                    bErr = true;
                }
                // The memory DC and this len_x by len_y bitmap receive the copy; the bitmap must
                // be selected into the DC before BitBlt can draw into it.
                IntPtr handle_BMP_Source = WinFuncs.Gdi32.CreateCompatibleBitmap(handle_DC_source, len_x, len_y);

                if (IntPtr.Zero == handle_window_source)
                {
                    bErr = true;
                }

                //select the bitmap into the DC
                if (!bErr)
                    if (IntPtr.Zero == WinFuncs.Gdi32.SelectObject(handle_DC_Source, handle_BMP_Source))
                    {
                        bErr = true;
                    }
                if (!bErr) //make bitblt from source
                    if (!WinFuncs.Gdi32.BitBlt(handle_DC_Source, 0, 0, len_x, len_y, handle_DC_source /*dc from handle to window*/, ScreenRect.Left, ScreenRect.Top, WinFuncs.TernaryRasterOperations.SRCCOPY | WinFuncs.TernaryRasterOperations.CAPTUREBLT))
                    {
                        bErr = true;
                    }
                //get pixel buffer
                WinFuncs.BITMAPINFOHEADER bmi = new WinFuncs.BITMAPINFOHEADER();
                bmi.FillDefaults();
                bmi.biWidth = len_x;
                // A positive height asks for a bottom-up DIB, so buffer row 0 is the bottom scan
                // line; 32 bits per pixel matches one RGBQUAD per pixel.
                bmi.biHeight = len_y;
                bmi.biPlanes = 1;
                bmi.biBitCount = 32;
                bmi.biCompression = (uint)BI_COMPRESS.BI_RGB;

                WinFuncs.RGBQUAD[] pixelbuffer = new RGBQUAD[len_x * len_y];

                if (!bErr)
                    if (Gdi32.GetDIBits(handle_DC_Source, handle_BMP_Source, 0, (UInt32)len_y, pixelbuffer, ref bmi, (uint)DIB_Color_Mode.DIB_RGB_COLORS) <= 0)
                    {
                        bErr = true;
                    }

                //calculate checksum
                if (!bErr)
                {
                    for (int i_y = 0; i_y < len_y; i_y += step)
                    {
                        for (int i_x = 0; i_x < len_x; i_x += step)
                        {
                            // Because the buffer is bottom-up, row i_y counted from the top is
                            // stored at len_y - i_y - 1; with len_y 100, i_y 0 reads buffer row
                            // 99.
                            int i_y_to_bottom = len_y - i_y - 1;
                            int index = (i_y_to_bottom * len_x + i_x);

                            r = pixelbuffer[index].rgbRed;
                            g = pixelbuffer[index].rgbGreen;
                            b = pixelbuffer[index].rgbBlue;

                            //add r to checksum
                            s1 = crc & 0xFFFF;
                            s2 = (crc >> 16) & 0xFFFF;
                            // Each byte updates two sums modulo 65521 as in Adler-32, starting
                            // from crc 1; a first red value of 10 gives s1 = 11, s2 = 11 and crc =
                            // (11 << 16) + 11 = 720907, so the order red, green, blue changes the
                            // result.
                            s1 = (s1 + r) % 65521;
                            s2 = (s2 + s1) % 65521;
                            crc = (s2 << 16) + s1;
                            //add g to checksum
                            s1 = crc & 0xFFFF;
                            s2 = (crc >> 16) & 0xFFFF;
                            s1 = (s1 + g) % 65521;
                            s2 = (s2 + s1) % 65521;
                            crc = (s2 << 16) + s1;
                            //add b to checksum
                            s1 = crc & 0xFFFF;
                            s2 = (crc >> 16) & 0xFFFF;
                            s1 = (s1 + b) % 65521;
                            s2 = (s2 + s1) % 65521;
                            crc = (s2 << 16) + s1;
                        }
                    }

                    RS.sv.setL(crc);
                }

                //release memory
                bool res1 = WinFuncs.User32.ReleaseDC(handle_window_source, handle_DC_source);
                bool res2 = Gdi32.DeleteDC(handle_DC_Source);
                bool res3 = Gdi32.DeleteObject(handle_BMP_Source);
                pixelbuffer = null;
            }
        }
    }
}
