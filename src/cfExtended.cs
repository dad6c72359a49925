/*
 * Implements script functions that take arguments as Computable parameters and write their result
 * into RS.sv, reporting a wrong argument count through mystack.SetError. ASin and ACos wrap the
 * Math inverse trigonometric functions, PixelSearch copies a screen region into a 32-bit pixel
 * array and scans it for a colour, and FontDialog shows a Windows Forms font picker and returns
 * the chosen font's attributes. PixelSearch and FontDialog set RS.sv to an array before they do
 * any work, so an error, a cancel or no match leaves an empty array as the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sputnik
{
	public sealed class cfASin : COREFunction
	{
		public override string Name { get => @"ASin"; }

		/// <summary>
		/// Any exception while computing or converting the argument is swallowed and the result
		/// stays 0; an out-of-range value such as 2 does not throw, because Math.Asin returns NaN.
		/// </summary>
		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			//ASin(Val) : Find the arc-sine or inverse-sine of Val.
			//Range: Val is in the range from -1 to 1.
			if (Params.Count() != 1)
			{
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, " must receive 1 parameter"));
				return;
			}

			double sq = 0;
			try { sq = Math.Asin(objconvert.doubleFromsv(Params[0].Compute(paramStack))); } catch { }
			RS.sv.SetValueDOUBLE(sq);
		}
	}

	public sealed class cfACos : COREFunction
	{
		public override string Name { get => @"ACos"; }

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			//ACos(Val) : Find the arc-cosine or inverse-cosine of Val.
			//Range: Val is in the range from -1 to 1.
			if (Params.Count() != 1)
			{
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, " must receive 1 parameter"));
				return;
			}

			double sq = 0;
			// As in ASin, an exception leaves 0, while a value outside -1..1 gives NaN from
			// Math.Acos.
			try { sq = Math.Acos(objconvert.doubleFromsv(Params[0].Compute(paramStack))); } catch { }
			RS.sv.SetValueDOUBLE(sq);
		}
	}

	public sealed class cfPixelSearch : COREFunction
	{
		public override string Name { get => @"PixelSearch"; }

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			//PixelSearch(Left, Top, Right, Bottom, Color[, Shade_Variation=0, Tolerance, Step=1])
			if ((Params.Count() != 4) && (Params.Count() != 5) && (Params.Count() != 6) && (Params.Count() != 7) && (Params.Count() != 8))
			{
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, " must receive either 4 or 5 or 6 or 7 or 8 parameters"));
				return;
			}
			// Passing IntPtr.Zero makes the static worker capture from the desktop window instead
			// of a given window.
			PixelSearch(IntPtr.Zero, ref myObject, ref RS, Params, paramStack, mystack);
		}

		/// <summary>
		/// The work runs in fixed steps: offset the rectangle by the coordinate mode, build
		/// per-channel bounds, capture the region into a bitmap, read it as RGBQUADs, scan row by
		/// row, then release every GDI handle.
		/// </summary>
		public static void PixelSearch(IntPtr hWnd, ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			//PixelSearch(Left, Top, Right, Bottom, Color[, Shade_Variation=0, Tolerance, Step=1])
			//Returns an array with the X and Y co-ordinates of the first pixel of Color found inside the region, or an empty array.
			//The current CoordMode and Color settings are used.
			//Looks for Color which is a hex colour code like 0x454545
			//Shade_Variation: 0 is exact, 255 will match any color.
			//Tolerance: the pixels in a box of this size around the found pixel must match too.
			//Without Color, returns an array of [X, Y, Red, Green, Blue] for each pixel of the region.
			RS.sv.SetArray();
			SVList RArray = RS.sv.AsList();
			RArray.Segment().Lock();

			uint iPrms = (uint)Params.Count();
			int color = 0;
			byte R = 0;
			byte G = 0;
			byte B = 0;
			byte loR = 0;
			byte hiR = 0;
			byte loG = 0;
			byte hiG = 0;
			byte loB = 0;
			byte hiB = 0;
			int iVariation = 0;
			WinFuncs.RECT rARect = new();
			int tolerance = 0;
			int step = 1;
			long mtx = 0;
			WinFuncs.POINT Pos = new();

			bool thereWasError = false;

			rARect.Left = Params[0].Compute(paramStack).GetInt();
			rARect.Top = Params[1].Compute(paramStack).GetInt();
			rARect.Right = Params[2].Compute(paramStack).GetInt();
			rARect.Bottom = Params[3].Compute(paramStack).GetInt();

			// Region arguments are relative to the current CoordMode, so the origin from
			// GetRealScreenPosition turns them into screen coordinates for BitBlt.
			WinFuncs.CoordPixel().GetRealScreenPosition(WinFuncs.CoordPixelMode, out Pos);
			rARect.Left += Pos.X;
			rARect.Top += Pos.Y;
			rARect.Right += Pos.X;
			rARect.Bottom += Pos.Y;

			if (Params.Count() >= 5)
				color = Params[4].Compute(paramStack).GetInt();

			// When the colour setting is not BGR the channels are swapped first, so R, G and B are
			// read from the right bytes.
			if (!WinFuncs.ColourModeBGR)
				BitConv.Swap(ref color);
			R = BitConv.R(color);
			G = BitConv.G(color);
			B = BitConv.B(color);

			if (iPrms >= 6)
			{
				iVariation = Params[5].Compute(paramStack).GetInt();
				if (iVariation < 0)
					iVariation = 0;
				else if (iVariation > 255)
					iVariation = 255;
			}
			else
				iVariation = 0;
			if (iVariation == 0)
			{
				hiR = loR = R;
				hiG = loG = G;
				hiB = loB = B;
			}
			else
			{
				// Lower bounds stop at 0 rather than wrapping: R=10 with variation 20 gives loR 0,
				// while R=100 gives 80.
				loR = (byte)((iVariation > R)
					? 0
					: R - iVariation);
				loG = (byte)((iVariation > G)
					? 0
					: G - iVariation);
				loB = (byte)((iVariation > B)
					? 0
					: B - iVariation);

				// Upper bounds stop at 255: R=250 with variation 20 has only 5 of headroom, so hiR
				// is 255, while R=10 gives 30.
				hiR = (byte)((iVariation > (byte)(255 - R))
					? 255
					: R + iVariation);
				hiG = (byte)((iVariation > (byte)(255 - G))
					? 255
					: G + iVariation);
				hiB = (byte)((iVariation > (byte)(255 - B))
					? 255
					: B + iVariation);
			}

			if (iPrms >= 8)
			{
				step = Params[7].Compute(paramStack).GetInt();
			}
			// A step below 1 would stop the scan loops from advancing, so it is forced to 1.
			if (step < 1)
				step = 1;

			int iWidth = rARect.Right - rARect.Left;
			int iHeight = rARect.Bottom - rARect.Top;

			if (iPrms >= 7)
			{
				// Tolerance is clamped to 0..width of the region.
				mtx = Params[6].Compute(paramStack).GetInt();
				if (mtx < 0)
					mtx = 0;
				else if (mtx > iWidth)
					mtx = iWidth;
			}
			// Get bitmap
			var hDesktopWnd = hWnd;
			if (hWnd == IntPtr.Zero)
				hDesktopWnd = WinFuncs.GetDesktopWindow();
			if (hDesktopWnd == IntPtr.Zero)
				thereWasError = true;

			var hScreenDc = WinFuncs.GetWindowDC(hDesktopWnd);
			if (hScreenDc == IntPtr.Zero)
				thereWasError = true;

			var hMemoryDc = WinFuncs.CreateCompatibleDC(hScreenDc);
			if (hMemoryDc == IntPtr.Zero)
				thereWasError = true;

			var hBitmap = WinFuncs.CreateCompatibleBitmap(hScreenDc, iWidth, iHeight);
			if (hBitmap == IntPtr.Zero)
				thereWasError = true;

			// Each GDI step runs only if every earlier one succeeded, but the handles are still
			// released at the end.
			if (!thereWasError)
			{
				if (WinFuncs.SelectObject(hMemoryDc, hBitmap) == IntPtr.Zero)
					thereWasError = true;
			}

			if (!thereWasError)
			{
				// CAPTUREBLT is combined with SRCCOPY so that layered windows are included in the
				// copy.
				if (WinFuncs.BitBlt(hMemoryDc, 0, 0, iWidth, iHeight, hScreenDc, rARect.Left, rARect.Top, WinFuncs.TernaryRasterOperations.SRCCOPY | WinFuncs.TernaryRasterOperations.CAPTUREBLT) == false)
					thereWasError = true;
			}

			var BmpInfo = new WinFuncs.BITMAPINFOHEADER();

			BmpInfo.Init();
			BmpInfo.biWidth = iWidth;
			// A positive height asks GetDIBits for a bottom-up image, which is why the scan flips
			// the row index.
			BmpInfo.biHeight = iHeight;
			BmpInfo.biPlanes = 1;
			BmpInfo.biBitCount = 32;
			BmpInfo.biCompression = (uint)WinFuncs.BMPConsts.BI_RGB;

			//Allocate array for pixel data.
			var ColorData = new WinFuncs.RGBQUAD[iWidth * iHeight];

			if (!thereWasError)
			{
				if (WinFuncs.GetDIBits(hMemoryDc, hBitmap, 0, (uint)iHeight, ColorData, ref BmpInfo, (uint)WinFuncs.DIBColors.DIB_RGB_COLORS) <= 0)
					thereWasError = true;
			}

			// Get colour if we need
			if (!thereWasError)
			{
				SVList aPix = null;
				// With exactly four parameters there is no colour, so every sampled pixel is
				// collected into a new array set on RS instead of searched.
				if (Params.Count() == 4)
				{
					RS.sv.SetArray();
					aPix = RS.sv.AsList();
					aPix.Segment().Lock();
				}
				// Iterate array
				int iX = rARect.Left;
				int iY = rARect.Top;
				int iLocation;
				int iXin;
				bool blFound = false;
				for (iXin = 0; iXin < iHeight; iXin += step)
				{
					for (int jYin = 0; jYin < iWidth; jYin += step)
					{
						// Row iXin is counted from the top, so with height 100 and width 200, row
						// 0 column 5 is at (99*200)+5 = 19805.
						iLocation = ((iHeight - iXin - 1) * iWidth) + jYin;
						R = ColorData[iLocation].rgbRed;
						G = ColorData[iLocation].rgbGreen;
						B = ColorData[iLocation].rgbBlue;
						if (Params.Count() == 4)
						{
							//add pixel colour to output array re OutputVar
							SputnikValue t = new();
							t.SetArray();
							SVList wList = t.AsList();
							wList.Segment().Lock();
							// Entries are column, row, red, green, blue, with the position
							// relative to the region's top-left corner.
							wList.Add(SVLong.Create(jYin));
							wList.Add(SVLong.Create(iXin));
							wList.Add(SVLong.Create(R));
							wList.Add(SVLong.Create(G));
							wList.Add(SVLong.Create(B));
							aPix.Add(t);
						}
						// Find
						else
						{
							if ((R >= loR) && (R <= hiR)
								&& (G >= loG) && (G <= hiG)
								&& (B >= loB) && (B <= hiB))
							{
								if ((mtx > 0))
								{
									bool thereMatched = true;
									// The box spans -mtx to mtx-1 on both axes; for tolerance 2
									// that is 16 pixels, and any pixel outside the array counts as
									// a mismatch.
									for (int iy = (int)-mtx; iy < (int)mtx; iy++)
									{
										for (int iz = (int)-mtx; iz < (int)mtx; iz++)
										{
											iLocation = ((iHeight - (iXin + iy) - 1) * iWidth) + (jYin + iz);
											if (iLocation >= 0 && iLocation < ColorData.Length)
											{
												R = ColorData[iLocation].rgbRed;
												G = ColorData[iLocation].rgbGreen;
												B = ColorData[iLocation].rgbBlue;
												if (R < loR || R > hiR || G < loG || G > hiG || B < loB || B > hiB)
													thereMatched = false;
											}
											else
												thereMatched = false;
										}
									}
									// A failed box check moves on to the next column, so the
									// search continues.
									if (!thereMatched)
										continue;
								}
								// Subtracting the origin returns the result to CoordMode
								// coordinates, giving the region corner plus the column and row
								// offsets.
								iX -= Pos.X;
								iY -= Pos.Y;
								RArray.Add(SVLong.Create((long)iX + jYin));
								RArray.Add(SVLong.Create((long)iY + iXin));
								blFound = true;
								// Only the first match is returned; this break and the one after
								// the inner loop end both scans.
								break;
							}
						}
					}
					if (blFound)
						break;
				}
			}

			// Delete things before return
			WinFuncs.ReleaseDC(hDesktopWnd, hScreenDc);
			// Cleanup runs whether or not an error occurred, releasing the DC and deleting the
			// memory DC and the bitmap.
			WinFuncs.DeleteDC(hMemoryDc);
			WinFuncs.DeleteObject(hBitmap);
			ColorData = null;
		}
	}

	public sealed class cfFontDialog : COREFunction
	{
		public override string Name { get => @"FontDialog"; }

		public override void Call(ref object myObject, ref ReturnStruct RS, List<Computable> Params, STACK paramStack, STACK mystack)
		{
			//FontDialog( Default_Font = ""):
			//Shows a standard Font dialog box, which allows the user to select a font and attributes.
			//The following information is returned in an array: 'Name'; 'Size'; 'Bold'; 'Italic'; 'Underline'; 'Strikeout'
			if ((Params.Count() != 0) && (Params.Count() != 1))
			{
				mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, " must receive either 0 or 1 parameters"));
				return;
			}
			RS.sv.SetArray();
			SVList RArray = RS.sv.AsList();
			RArray.Segment().Lock();

			// Any exception from creating or showing the dialog is swallowed, and the result stays
			// whatever the array held by then.
			try
			{
				FontDialog dialog = new();
				if (Params.Count() == 1)
				{
					SputnikValue defaultFontSv = Params[0].Compute(paramStack);
					// The optional default must be an SVObject of type OBJECT wrapping a
					// System.Drawing.Font; otherwise an error is set and the array stays empty.
					if (defaultFontSv.GetSVType() == SVType.OBJECT)
					{
						SVObject svFont = defaultFontSv.GetObject();
						var objFont = svFont.oVal;
						var svFontType = svFont.Type;
						if (svFontType == SVObjType.OBJECT)
						{
							if (objFont is Font fo)
								dialog.Font = fo;
							else
							{
								mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, " parameter 1 must be an object of type 'Font' instead it was of type '", objFont.GetType().ToString(), "'"));
								return;
							}
						}
						else
						{
							mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, " parameter 1 must be an object of type 'Font' instead it was of type '", svFontType.ToString(), "'"));
							return;
						}
					}
					else
					{
						mystack.SetError(STACKErrors.FUNCTION_WRONG_PARAM_COUNT, string.Concat(this.Name, " must receive parameter 1 as a [FONT] object"));
						return;
					}
				}
				// ShowEffects is on so that underline and strikeout can be chosen and reported.
				dialog.ShowEffects = true;
				DialogResult result = dialog.ShowDialog();
				// Any result other than Cancel fills six entries, in the order name, size, bold,
				// italic, underline and strikeout, with each flag stored as 1 or 0.
				if (result != DialogResult.Cancel)
				{
					RArray.Add(SVString.Create(dialog.Font.Name));
					// Size is truncated to a whole number, so 10.5 points is returned as 10.
					RArray.Add(SVLong.Create((long)dialog.Font.Size));
					RArray.Add(SVLong.Create(dialog.Font.Bold ? 1L : 0L));
					RArray.Add(SVLong.Create(dialog.Font.Italic ? 1L : 0L));
					RArray.Add(SVLong.Create(dialog.Font.Underline ? 1L : 0L));
					RArray.Add(SVLong.Create(dialog.Font.Strikeout ? 1L : 0L));
				}
			}
			catch
			{
			}
		}
	}
}
