/*
 * Draws sprite sets (Seb rows of image index, source rect and offset) from resource image tables,
 * builds character figures layer by layer from head, body, armor and weapon images, and adds
 * one-pixel outlines using two offscreen buffers that persist across calls. All DrawHuman
 * overloads end in the twelve-argument version, which DrawHumanOutline also calls into its
 * buffers. Popup messages live in popupMessages_ as pairs of a TextLayout and an int array
 * {position, id, length, key, wait}. AddPopupMessage appends entries, UpdatePopupMessage advances
 * and expires them once per call, and DrawPopupMessage stacks the visible ones upward from a
 * bottom edge. The file also holds scroll bars, digit images, rectangle tests, number formatting
 * and event execution, whose run counts are kept in eventNum_.
 */
using form;
using java.lang;
using java.util;
using bririlin.unity.ui;
using bririlin.unity.util;
using System;
using String = System.String;

namespace main
{
	public partial class AppData
	{

		/// <summary>
		/// Each sprite row c holds the image index in c[1], source x and y in c[2] and c[3], width
		/// and height in c[4] and c[5], and the offset from (x, y) in c[6] and c[7]. Source x moves
		/// right by ucnt sprite widths: c[2]=0, c[4]=16, ucnt=2 reads from x 32. c[1] indexes imgs
		/// directly, so every row must carry a valid index.
		/// </summary>
		public void DrawSeb(Graphics g, int x, int y, Seb seb, Image[] imgs, int frame, int ucnt)
		{
			foreach (int[] c in seb.GetSprites(frame))
			{
				Image i = imgs[c[1]];
				if ((c[2] + ucnt * c[4]) + c[4] < i.GetWidth())
				{
					g.DrawImage(i, x + c[6], y + c[7], c[2] + ucnt * c[4], c[3], c[4], c[5]);
				}
				else
				{
					g.DrawImage(i, x + c[6], y + c[7], c[2] + ucnt * c[4], c[3], c[4], c[5]);
				}
			}
		}

		/// <summary>
		/// Same as the horizontal version, but source y moves down by vcnt sprite heights (c[5])
		/// instead.
		/// </summary>
		public void DrawSebV(Graphics g, int x, int y, Seb seb, Image[] imgs, int frame, int vcnt)
		{
			foreach (int[] c in seb.GetSprites(frame))
			{
				Image i = imgs[c[1]];
				if ((c[3] + vcnt * c[5]) + c[5] < i.GetHeight())
				{
					g.DrawImage(i, x + c[6], y + c[7], c[2], c[3] + vcnt * c[5], c[4], c[5]);
				}
				else
				{
					g.DrawImage(i, x + c[6], y + c[7], c[2], c[3] + vcnt * c[5], c[4], c[5]);
				}
			}
		}

		/// <summary>
		/// Every row reads from the single img; c[1] only decides whether the row is drawn, and
		/// negative rows are skipped.
		/// </summary>
		public void DrawSeb(Graphics g, int x, int y, Seb seb, Image img, int frame)
		{
			foreach (int[] c in seb.GetSprites(frame))
			{
				if (c[1] < 0)
					continue;
				g.DrawImage(img, x + c[6], y + c[7], c[2], c[3], c[4], c[5]);
			}
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, game.Human human)
		{
			DrawHuman(g, x, y, sebId, frame, human.type_, human.GetCharacter());
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara)
		{
			DrawHuman(g, x, y, sebId, frame, type, chara, false, 0);
		}

		/// <summary>
		/// Mirrors positions around x: the destination left edge is x - c[6] - c[4], so a row with
		/// offset 5 and width 10 drawn at x=100 covers 85..95. The source rect is unchanged;
		/// DrawHuman sets the flip mode before calling this.
		/// </summary>
		public void DrawSebReverse(Graphics g, int x, int y, Seb seb, int frame, Image[] imgs)
		{
			foreach (int[] c in seb.GetSprites(frame))
			{
				if (c[1] < 0)
				{
					continue;
				}

				g.DrawImage(imgs[c[1]], x - c[6] - c[4], y + c[7], c[2], c[3], c[4], c[5]);
			}
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara, bool outline, int outlineColor)
		{
			DrawHuman(g, x, y, sebId, frame, type, chara, 0, -1, outline, outlineColor);
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara, int startLayer, int layerLength, bool outline, int outlineColor)
		{
			// Type 1 draws mirrored unless a caller passes reverse explicitly.
			bool reverse = type == 1;
			DrawHuman(g, x, y, sebId, frame, type, chara, startLayer, layerLength, outline, outlineColor, reverse);
		}

		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara, int startLayer, int layerLength, bool outline, int outlineColor, bool reverse)
		{
			// The flip mode is set once for the whole figure and reset to 0 at the end.
			if (reverse)
			{
				g.SetFlipMode(1);
			}

			// A resourceId_ in [100, 200) marks a vehicle. Vehicle layers keep their
			// image index unchanged.
			bool vehicle = (100 <= chara.resourceId_) && (chara.resourceId_ < 200);
			// Resource choice, in order: vehicle ids use resVehicle_, types 0 and 1 use resBBody_,
			// characters passing Check(4) also use resBBody_, and all others use resNBody_.
			// DrawHumanOutline repeats this choice so its bounding rect matches.
			ResourceManager res = resNBody_;
			if (vehicle)
			{
				res = resVehicle_;
			}
			else if ((type == 0) || (type == 1))
			{
				res = resBBody_;
			}
			else if (chara.Check(4))
			{
				res = resBBody_;
			}

			int[][] seb = res.seb[sebId].GetSprites(frame);
			// A layerLength of -1 means the frame's full row count.
			if (layerLength == -1)
			{
				layerLength = seb.Length;
			}

			// Column of row 0 that gives the weapon frame: the first weapon layer uses column 2
			// when drawing starts at layer 0, and any later weapon layer uses column 3 (set after
			// each weapon draw).
			int weaponFrameCol = 2;
			if (startLayer == 0)
			{
				weaponFrameCol = 2;
			}
			else
			{
				weaponFrameCol = 3;
			}
			for (int i = 0; i < layerLength; i++)
			{
				// Rows use the same layout as in DrawSeb, plus horizontal and vertical flip flags
				// in s[8] and s[9].
				int[] s = seb[startLayer + i];
				Image[] img = res.img;
				int srcX = s[2];
				int srcY = s[3];
				int imgIndex = s[1];
				if (imgIndex < 0)
					continue;

				if (vehicle)
				{
					// nothing to do
				}
				else if (imgIndex == 0)
				{ // Head
					// The head image is chosen by resourceId_, unless the worn armor's data_[2] is
					// not -1, in which case that value replaces it; head images always come from
					// resHead_.
					imgIndex = chara.resourceId_;
					if (chara.armor_ != -1)
					{
						if (itemData_[chara.armor_].data_[2] != -1)
						{
							imgIndex = itemData_[chara.armor_].data_[2];
						}
					}
					img = resHead_.img;
				}
				else if (res == resBBody_)
				{
					// Index 1 is the weapon layer: it is skipped when no weapon is held, and
					// otherwise the weapon item's data_[0] selects a Seb in resWeapon_. The
					// reverse path passes x - s[6] because DrawSebReverse subtracts the weapon's
					// own offsets from there.
					if (imgIndex == 1)
					{ // BThrs
						if (chara.weapon_ == -1)
						{
							continue;
						}

						if (reverse)
						{
							DrawSebReverse(g, x - s[6], y + s[7], resWeapon_.seb[itemData_[chara.weapon_].data_[0]], seb[0][weaponFrameCol], resWeapon_.img);
						}
						else
						{
							resWeapon_.DrawSeb(g, x + s[6], y + s[7], itemData_[chara.weapon_].data_[0], seb[0][weaponFrameCol]);
						}
						weaponFrameCol = 3;
						continue;
					}
					else if (imgIndex >= 3)
					{ // BBody
						// Every body layer at index 3 or above maps to the same image, 3 plus the
						// armor's data_[0] or the default body, so data_[0]=2 gives image 5. Index
						// 2 keeps its value.
						if (chara.armor_ != -1)
						{
							imgIndex = 3 + itemData_[chara.armor_].data_[0];
						}
						else
						{
							imgIndex = 3 + chara.defaultBody_;
						}
					}
				}
				else
				{ // NBody
					// In the other body set, every layer at index 1 or above is replaced by 1 plus
					// the armor's data_[0] or the default body.
					if (imgIndex >= 1)
					{ // NBody and NWings
						if (chara.armor_ != -1)
						{
							imgIndex = 1 + itemData_[chara.armor_].data_[0];
						}
						else
						{
							imgIndex = 1 + chara.defaultBody_;
						}
					}
				}
				if (outline)
				{
					// The outline path ignores reverse and the per-row flip flags.
					DrawOutline(g, x + s[6], y + s[7], img[imgIndex], srcX, srcY, s[4], s[5], 1, outlineColor);
				}
				else
				{
					if (reverse)
					{
						g.DrawImage(img[imgIndex], x - s[6] - s[4], y + s[7], srcX, srcY, s[4], s[5]);
					}
					else
					{
						// Flags combine as s[8] + 2*s[9]; the mode is reset to 0 right after, so
						// the next layer is not flipped.
						int flipMode = s[8] * 1 + s[9] * 2;
						if (flipMode != 0)
						{
							g.SetFlipMode(flipMode);
						}
						g.DrawImage(img[imgIndex], x + s[6], y + s[7], srcX, srcY, s[4], s[5]);
						if (flipMode != 0)
						{
							g.SetFlipMode(0);
						}
					}
				}
			}

			if (reverse)
			{
				g.SetFlipMode(0);
			}
		}

		public void DrawHumanOutline(Graphics g, int x, int y, int sebId, int frame, int type, data.Character chara, int outlineColor, bool reverse)
		{
			bool vehicle = (100 <= chara.resourceId_) && (chara.resourceId_ < 200);
			ResourceManager res = resNBody_;
			if (vehicle)
			{
				res = resVehicle_;
			}
			else if ((type == 0) || (type == 1))
			{
				res = resBBody_;
			}
			else if (chara.Check(4))
			{
				res = resBBody_;
			}

			// brect is {left, top, width, height} relative to the draw point.
			int[] brect = res.seb[sebId].GetBoundingRect();
			// The +2 leaves one pixel of margin on each side for the one-pixel offsets below, so a
			// bounding rect {x, y, w, h} 40 wide gives a buffer 42 wide.
			int width = brect[2] + 2;
			int height = brect[3] + 2;
			// for safety, check if the oultilne img is bigger than current one
			if (imgOutline1_ != null)
			{
				// The buffers only grow. Both pairs are freed and recreated together so they
				// always share one size.
				if ((width > imgOutline1_.GetWidth()) || (height > imgOutline1_.GetHeight()))
				{
					graOutline1_.Dispose(false);
					graOutline1_ = null;
					imgOutline1_.Dispose();
					imgOutline1_ = null;
					graOutline2_.Dispose(false);
					graOutline2_ = null;
					imgOutline2_.Dispose();
					imgOutline2_ = null;
				}
			}

			if (imgOutline1_ == null)
			{
				imgOutline1_ = Image.CreateImage(width, height, Image.Format.RGB24, Image.Filter.Default);
				graOutline1_ = imgOutline1_.GetGraphics();
				imgOutline2_ = Image.CreateImage(width, height, Image.Format.RGB24, Image.Filter.Default);
				graOutline2_ = imgOutline2_.GetGraphics();
			}
			// Buffer 1 is cleared to white, then the figure is drawn at each of the eight
			// one-pixel offsets around the center, skipping the center itself.
			graOutline1_.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			graOutline1_.FillRect(0, 0, imgOutline1_.GetWidth(), imgOutline1_.GetHeight());
			graOutline1_.SetRenderMode(0, 0, 0);

			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					if ((i == 1) && (j == 1))
					{
						continue;
					}

					// j is the x offset and i the y offset; subtracting brect places the figure's
					// bounding top-left at (j, i).
					DrawHuman(graOutline1_, j * 1 - brect[0], i * 1 - brect[1], sebId, frame, type, chara, 0, -1, false, 0, reverse);
				}
			}
			graOutline1_.SetRenderMode(0, 255, 0);

			// Buffer 2 is filled with outlineColor, buffer 1 is drawn over it in render mode 2,
			// and then the figure is drawn at the center offset (1, 1). Black is made transparent
			// before copying to g, and the -1 undoes the margin.
			graOutline2_.SetColor(outlineColor);
			graOutline2_.FillRect(0, 0, imgOutline2_.GetWidth(), imgOutline2_.GetHeight());
			graOutline2_.SetRenderMode(2, 255, 255);
			graOutline2_.DrawImage(imgOutline1_, 0, 0, 0, 0, width, height);
			graOutline2_.SetRenderMode(0, 0, 0);
			DrawHuman(graOutline2_, 1 - brect[0], 1 - brect[1], sebId, frame, type, chara, 0, -1, false, 0, reverse);
			graOutline2_.SetRenderMode(0, 255, 0);
			imgOutline2_.SetTransparentColor(Graphics.GetColorOfRGB(0, 0, 0));
			imgOutline2_.SetTransparentEnabled(true);
			g.DrawImage(imgOutline2_, x + brect[0] - 1, y + brect[1] - 1, 0, 0, width, height);
		}

		public int GetHumanWidth(data.Character chara)
		{
			// Measures the default motion Seb 11, or the held weapon's data_[1] when one is held,
			// from resVehicle_ for vehicle ids and resBBody_ for all others.
			int defaultSeb = chara.GetDefaultMotionSeb(11);
			if (chara.weapon_ != -1)
			{
				defaultSeb = itemData_[chara.weapon_].data_[1];
			}

			int[] brect;
			if ((100 <= chara.resourceId_) && (chara.resourceId_ < 200))
			{
				brect = resVehicle_.seb[defaultSeb].GetBoundingRect();
			}
			else
			{
				brect = resBBody_.seb[defaultSeb].GetBoundingRect();
			}
			return brect[2];
		}

		public int GetHumanHeight(data.Character chara)
		{
			// Picks its Seb exactly as GetHumanWidth does, but returns the bounding height.
			int defaultSeb = chara.GetDefaultMotionSeb(11);
			if (chara.weapon_ != -1)
			{
				defaultSeb = itemData_[chara.weapon_].data_[1];
			}

			int[] brect;
			if ((100 <= chara.resourceId_) && (chara.resourceId_ < 200))
			{
				brect = resVehicle_.seb[defaultSeb].GetBoundingRect();
			}
			else
			{
				brect = resBBody_.seb[defaultSeb].GetBoundingRect();
			}
			return brect[3];
		}

		public static bool ColRect(int x, int y, int left, int top, int right, int bottom)
		{
			// Strict comparisons: a point lying on any edge, such as x == left, is not inside.
			return (left < x && x < right && top < y && y < bottom);
		}

		public static bool ColRect(int left1, int top1, int right1, int bottom1, int left2, int top2, int right2, int bottom2)
		{
			// Inclusive overlap: rectangles that only touch, with right1 == left2, still count as
			// colliding.
			if (right1 < left2 || bottom1 < top2 || left1 > right2 || top1 > bottom2)
			{
				return false;
			}
			return true;
		}

		public static String CommaSeparate(long value)
		{
			bool minus = value < 0;
			if (minus)
				value = -value;
			// Digits are read from the right and a comma is prepended before every third one:
			// 1234567 becomes "1,234,567", and -1234567 then gets its '-' back at the end.
			String s = String.Empty + value;
			string s2 = String.Empty;
			int j = 0;
			for (int i = StringEx.Length(s) - 1; i >= 0; i--)
			{
				if (j > 0 && (j % 3 == 0))
				{
					s2 = ',' + s2;
				}
				s2 = StringEx.CharAt(s, i) + s2;
				j++;
			}
			if (minus)
			{
				s2 = '-' + s2;
			}
			return s2;
		}

		public int[] GetBRectSeb(Seb seb, int x, int y, int frame)
		{
			// Returns the shared tmpInt4_, which the next call overwrites, so callers that keep
			// the result must copy it.
			int[] brect = seb.GetBoundingRect();
			tmpInt4_[0] = x + brect[0];
			tmpInt4_[1] = y + brect[1];
			tmpInt4_[2] = brect[2];
			tmpInt4_[3] = brect[3];
			return tmpInt4_;
		}

		public void DrawVerticalScroll(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
		{
			// Raising maximum to largeChange - 1 keeps the thumb no longer than the track.
			if (maximum < largeChange - 1)
				maximum = largeChange - 1;
			g.SetColor(Graphics.GetColorOfRGB(78, 85, 205));
			g.FillRect(x + 1, y, 1, h - 2);
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect(x, y, w, 1);
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect(x, (y - 1) + h - 2, w, 1);
			if (maximum < 0)
				maximum = 0;
			// The thumb is scaled to the track: with h=100, value=10, maximum=49 and
			// largeChange=10, it starts 20 px down and is 20 px tall. It is clipped at the track
			// end, and nothing is drawn when it has no height left.
			int drawY = y + value * h / (maximum + 1);
			int drawH = largeChange * h / (maximum + 1);
			if (drawY + drawH > y + h)
				drawH = y + h - drawY;
			if (drawH <= 0)
				return;
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect(x, drawY, w, drawH);
			g.SetColor(Graphics.GetColorOfRGB(78, 85, 205));
			// The four corner pixels of the thumb are redrawn in the lighter color.
			g.FillRect(x, drawY, 1, 1);
			g.FillRect(x + w - 1, drawY, 1, 1);
			g.FillRect(x, drawY + drawH - 1, 1, 1);
			g.FillRect(x + w - 1, drawY + drawH - 1, 1, 1);
		}

		public void DrawVerticalScroll2(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
		{
			if (maximum < largeChange - 1)
				maximum = largeChange - 1;
			g.SetColor(Graphics.GetColorOfRGB(97, 169, 255));
			// Matches DrawVerticalScroll except for this background fill, which extends one pixel
			// above and two pixels wider and taller.
			g.FillRect(x, y - 1, w + 2, h + 2);
			g.SetColor(Graphics.GetColorOfRGB(78, 85, 205));
			g.FillRect(x + 1, y, 1, h - 2);
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect(x, y, w, 1);
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect(x, (y - 1) + h - 2, w, 1);
			if (maximum < 0)
				maximum = 0;
			int drawY = y + value * h / (maximum + 1);
			int drawH = largeChange * h / (maximum + 1);
			if (drawY + drawH > y + h)
				drawH = y + h - drawY;
			if (drawH <= 0)
				return;
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect(x, drawY, w, drawH);
			g.SetColor(Graphics.GetColorOfRGB(78, 85, 205));
			g.FillRect(x, drawY, 1, 1);
			g.FillRect(x + w - 1, drawY, 1, 1);
			g.FillRect(x, drawY + drawH - 1, 1, 1);
			g.FillRect(x + w - 1, drawY + drawH - 1, 1, 1);
		}

		public void DrawHorizontalScroll(Graphics g, int x, int y, int w, int h, int value, int maximum, int largeChange)
		{
			if (maximum < largeChange - 1)
				maximum = largeChange - 1;
			g.SetColor(Graphics.GetColorOfRGB(78, 85, 205));
			g.FillRect(x, y + 1, w - 2, 1);
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect(x, y, 1, h);
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect((x - 1) + w - 2, y, 1, h);
			if (maximum < 0)
				maximum = 0;

			// Horizontal counterpart of the vertical thumb math, using w instead of h.
			int drawX = x + value * w / (maximum + 1);
			int drawW = largeChange * w / (maximum + 1);

			if (drawX + drawW > x + w)
				drawW = x + w - drawX;
			if (drawW <= 0)
				return;
			g.SetColor(Graphics.GetColorOfRGB(53, 23, 216));
			g.FillRect(drawX, y, drawW, h);
			g.SetColor(Graphics.GetColorOfRGB(78, 85, 205));
			g.FillRect(drawX, y, 1, 1);
			g.FillRect(drawX, y + h - 1, 1, 1);
			g.FillRect((drawX + drawW) - 1, y, 1, 1);
			g.FillRect((drawX + drawW) - 1, y + h - 1, 1, 1);
		}

		public static int Random(int n)
		{
			// The absolute value of the remainder gives 0..n-1; n must not be zero.
			return JMath.Abs(random.NextInt() % n);
		}

		public void ClearPopupMessages()
		{
			popupMessages_.RemoveAllElements();
		}

		public void AddPopupMessage(int id, String msg)
		{
			// Defaults: no key (-1), start position -1, length 44 and no wait.
			AddPopupMessage(id, msg, -1, -1, 44, 0);
		}

		public void AddPopupMessage(int id, String msg, int wait)
		{
			AddPopupMessage(id, msg, -1, -1, 44, wait);
		}

		public void AddPopupMessage(int id, String msg, int start, int length)
		{
			AddPopupMessage(id, msg, -1, start, length, 0);
		}

		public void AddPopupMessage(int id, String msg, int key, int start, int length, int wait)
		{
			TextLayout tl = new TextLayout();
			tl.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			tl.SetText(msg);
			tl.Flush();
			// The int array is the message state that UpdatePopupMessage and DrawPopupMessage
			// change in place.
			popupMessages_.AddElement(new object[]{tl, new int[]{start, id, length, key, wait}});
		}

		public void RemovePopupMessages(int key)
		{
			// Iterating backward keeps removals from skipping the next element.
			for (int i = popupMessages_.Size() - 1; i >= 0; i--)
			{
				object[] msgs = (object[])popupMessages_.ElementAt(i);
				if (((int[])msgs[1])[3] == key)
				{
					popupMessages_.RemoveElementAt(i);
				}
			}
		}

		public void DrawPopupMessage(Graphics g, int bottom)
		{
			GameView gw = GameView.GetInstance();
			int yw = 8;
			int[] ys = new int[popupMessages_.Size()];
			int y = bottom;
			int originX = 0;
			int baseW = gw.GetGameWidth();
			bool isScaled = false;

			if (baseW < 240)
			{
				// Narrow screens draw at width 240 and are scaled down. The matrix and
				// local coordinates are popped only when pushed here.
				g.PushMatrix(Matrix.ScaleTemporary(baseW / 240f, baseW / 240f, 0, 0));
				g.BeginLocalCoordination(ref originX, ref bottom);
				y = bottom;
				baseW = 240;
				isScaled = true;
			}

			// First pass computes each visible message's height. It grows from 0 over the first 8
			// steps of its position, stays full, and shrinks over the last 8. With length 44, xMax
			// is 60: at x=4 the height is 19*4/8=9, and at x=57 it is 19*4/8=9 again. The first
			// message is 21 tall instead of 19.
			for (int i = 0; i < popupMessages_.Size(); i++)
			{
				object[] msgs = (object[])popupMessages_.ElementAt(i);
				int[] atts = (int[])msgs[1];
				if (atts[4] > 0)
				{
					continue;
				}
				int x = atts[0];
				int xMax = yw * 2 + atts[2];
				int ySize = 19;
				if (i == 0)
				{
					ySize = 21;
				}
				int thisYw = 0;
				if (x <= yw)
				{
					thisYw = ySize * x / yw;
				}
				else if (x >= xMax - yw + 1)
				{
					thisYw = ySize * (xMax - x + 1) / yw;
				}
				else
				{
					thisYw = ySize;
				}

				ys[i] = thisYw;
				if (thisYw <= 0)
				{
					continue;
				}
				// y climbs by the total height, so it ends at the top of the stack.
				y -= thisYw;
			}

			int ssw = gw.GetSideSoftWidth();
			// The drawing area is at least 240 plus the side width.
			int maxX = ClampMin(gw.GetGameWidth(), 240 + ssw);
			int maxY = (bottom - y) + 30;

			if (GamePad.GetInstance().GetMode() == 2)
			{
				originX += ssw;
			}
			int drawRight = maxX - ssw;
			double zoomRatio = (double)(maxX - ssw * 2) / 240;

			int yy = 0;
			// Text sits one pixel lower in languages other than Japanese.
			if (!Language.Japanese())
			{
				yy = 1;
			}

			// Drawing runs from the last message downward, so the newest message is at the top and
			// message 0 ends at the bottom edge. Waiting or zero-height entries take no space.
			for (int i = popupMessages_.Size() - 1; i >= 0; i--)
			{
				object[] msgs = (object[])popupMessages_.ElementAt(i);
				int[] atts = (int[])msgs[1];
				if (atts[4] > 0)
				{
					continue;
				}
				int id = atts[1];
				TextLayout tl = (TextLayout)msgs[0];
				if (ys[i] <= 0)
				{
					continue;
				}
				// The notice background is drawn in three pieces: a 10-wide left part at originX,
				// a 40-wide right part ending at drawRight, and a stretched middle covering the
				// width between them.
				DrawSebScale(g, originX, y, 10, -1, resCom_.seb[RESCOM_SEB_NOTICE], id, 0, -1, 10, -1);
				DrawSebScale(g, drawRight - 40, y, 40, -1, resCom_.seb[RESCOM_SEB_NOTICE], id, 200, -1, 40, -1);
				DrawSebScale(g, originX + 10, y, (drawRight - originX) - 50, -1, resCom_.seb[RESCOM_SEB_NOTICE], id, 10, -1, 190, -1);

				String lfAnchor = "10,,+1";
				if (tl.GetText().IndexOf("<co=") != -1)
				{
					int messageLength = StringEx.Length(tl.GetText()) - 16;
					if (messageLength > 32)
					{
						lfAnchor = "9,,+2";
					}
				}

				TextLayout.Draw(frmGame_.LF(lfAnchor), g, tl.GetText(), originX + 8, y + 6 + yy, Graphics.GetColorOfRGB(0, 0, 0), 0);

				y += ys[i];
			}
			if (isScaled)
			{
				g.EndLocalCoordination();
				g.PopMatrix();
			}
		}

		public void UpdatePopupMessage()
		{
			for (int i = popupMessages_.Size() - 1; i >= 0; i--)
			{
				object[] msgs = (object[])popupMessages_.ElementAt(i);
				int[] atts = (int[])msgs[1];

				// The wait counts down each call, and the message neither moves nor is drawn while
				// it is positive. A wait of 0 goes to -1 and the message advances at once.
				if (--atts[4] > 0)
				{
					continue;
				}

				int x = atts[0];
				++x;
				atts[0] = x;

				int yw = 8;
				int xMax = yw * 2 + atts[2];
				// With start -1 and length 44, the message is removed after 62 advancing calls,
				// once its position passes 60.
				if (x > xMax)
				{
					popupMessages_.RemoveElementAt(i);
				}
			}
		}

		public object[] GetPopupMessage(int key)
		{
			// Returns the most recently added match, and its live state array, so edits to it
			// change the shown message.
			for (int i = popupMessages_.Size() - 1; i >= 0; i--)
			{
				object[] msgs = (object[])popupMessages_.ElementAt(i);
				int[] atts = (int[])msgs[1];
				if (atts[3] == key)
				{
					return msgs;
				}
			}
			return null;
		}

		public int DrawNumImage(Graphics g, int seb, String value, int x, int y)
		{
			return DrawNumImage(g, seb, value, x, y, 0);
		}

		public int DrawNumImage(Graphics g, int seb, String value, int x, int y, int padding)
		{
			// 17 is the default anchor when none is given.
			return DrawNumImage(g, seb, value, x, y, padding, 17);
		}

		public int DrawNumImage(Graphics g, int seb, String value, int x, int y, int padding, int anchor)
		{
			int[] sprite = resCom_.seb[seb].GetSprite(0, 0);
			int w = sprite[4];
			int h = sprite[5];
			// Total width is n*(w+padding)-padding: "123" with w=8 and padding=1 gives 26, and
			// HCENTER shifts x left by 13.
			int imageWidth = StringEx.Length(value) * (w + padding) - padding;

			if ((anchor & Graphics.HCENTER) != 0)
			{
				x -= (imageWidth / 2);
			}
			else if ((anchor & Graphics.RIGHT) != 0)
			{
				x -= imageWidth;
			}

			// Bit 32 raises the digits by half their height, and bit 64 raises them by the full
			// height.
			if ((anchor & 32) != 0)
			{
				y -= (h / 2);
			}
			else if ((anchor & 64) != 0)
			{
				y -= h;
			}

			for (int i = 0; i < StringEx.Length(value); i++)
			{
				char c = StringEx.CharAt(value, i);
				if (c != ' ')
				{
					// Each character picks a frame by its offset from '0'.
					// Spaces draw nothing but still take a cell.
					resCom_.seb[seb].DrawFrame(g, x, y, resCom_.img, c - '0', -1);
				}
				x += w + padding;
			}
			return imageWidth;
		}

		public SubForm ExecEvent(int id, String arg)
		{
			// An out-of-range id runs nothing and returns null; a null arg falls back to the saved
			// name.
			if (id < 0 || eventData_.Length <= id)
				return null;

			if (arg == null)
				arg = save_.strs[SAVES_NAME];

			data.EventData e = eventData_[id];
			// The count is raised before the script runs, so CheckAlreadyEvent already returns
			// true while the script is running.
			eventNum_[id] = ClampMax(eventNum_[id] + 1, int.MaxValue);
			return ExecuteScript(e.execsScript_, true, arg, 0);
		}

		public bool CheckAlreadyEvent(int id)
		{
			if (id < 0 || eventData_.Length <= id)
				return false;

			return eventNum_[id] > 0;
		}

		public SubForm ExecuteScript(int[][] script, bool popup, String arg, int line)
		{
			// Forwards with null in the extra third argument.
			return ExecuteScript(script, popup, null, arg, line);
		}
	}
}
