/*
 * Draws the sub-form for one frame and picks a layout from type_. The layouts are message dialogs
 * with choice buttons, the main and secondary menus, talk and event windows, the settings screen,
 * manual and news pages, the clear-point breakdown, the build palette, building info, the
 * technique list and the battle command page; any other type is passed to _draw2. Before drawing,
 * a stacking check decides whether this form is visible under the forms above it. Most branches
 * also register their touch regions through GameView.AddTouch on every call, so hit areas always
 * match what was drawn. Several branches advance animation counters (frame_, frame2_, eventAnim_),
 * so how often this runs sets the animation speed.
 */
namespace form
{
    using data;
    using game;
    using bririlin.common.cfg;
    using bririlin.unity;
    using bririlin.unity.form;
    using bririlin.unity.ui;
    using bririlin.unity.util;
    using main;

    public partial class SubForm : MyFormBase
    {
        /// <summary>
        /// Draws one frame of this form. It returns early, drawing nothing and registering no
        /// touches, when the form must stay invisible. It writes frame_, frame2_ and eventAnim_ in
        /// some layouts, and g is swapped for a temporary render target in the build layout.
        /// </summary>
        private void _draw(Graphics g) {
            // A form waiting to become active, or one with a positive wait_ count, is skipped
            // entirely. Skipping here also means none of its touch areas exist for this frame.
            if (untilActiveHide_ || wait_ > 0) {
                return;
            }
            // Menus and the current top form skip the stacking check. Any other form draws only
            // when everything above it is a sub-form menu and the top form is a menu or has the
            // same type_ as this one.
            if (!IsMenu() && !apdat_.IsTopForm(this)) {
                FormBase tf = formMan_.GetTopForm();
                // If the top form is not a sub-form at all, this form counts as covered and is not
                // drawn.
                if (tf.GetId() != AppData.FORMID_SUB) {
                    return;
                }
                SubForm stf = (SubForm)tf;
                // A non-menu top sub-form of another type hides this one. For example, a top
                // dialog hides a talk form below it, while a menu on top does not.
                if (!stf.IsMenu() && stf.type_ != type_) {
                    return;
                }
                // Walks down from the second form from the top, since the top form was checked
                // above, until it reaches this form. Any form in between that is not a sub-form
                // menu stops the draw. If this form is not found, every form down to index 0 must
                // pass the same test.
                for (int i = formMan_.GetFormsNum() - 2; i >= 0; i--) {
                    tf = formMan_.GetForm(i);
                    if (tf == this) {
                        break;
                    }
                    if (tf.GetId() != AppData.FORMID_SUB || !((SubForm)tf).IsMenu()) {
                        return;
                    }
                }
            }
            // This font is used only to measure the choice labels, so that every button gets the
            // same width.
            Font smallFont = g.GetFont(null);
            // These three types share one message window, with text_ laid out inside the box. They
            // differ only in when the buttons appear.
            if (type_ == TYPE_DIALOG || type_ == TYPE_SAVE || type_ == TYPE_NO_MYMENU) {
                apdat_.DrawWindow(g, 210, 110, 0, "メッセージ");
                apdat_.DrawBox(g, 26, 90, 213, 148);
                TextLayout.Draw(g, text_, 26, 105, 187, 32, Graphics.GetColorOfRGB(37, 35, 54), 6, 34);
                // Buttons show for the dialog types at once, but for a save dialog only when
                // saveState_ is 2.
                if (type_ != TYPE_SAVE || saveState_ == 2) {
                    // width ends as the widest label plus 2. It drives both the highlight and the
                    // touch rectangles, so every button has one size.
                    float width = 0;
                    for (int i = 0; i < selectButtons_.Length; ++i) {
                        float w = smallFont.StringWidthF(selectButtons_[i]);
                        if (width < w) {
                            width = w;
                        }
                    }
                    width += 2;
                    int buttonStep = 65;
                    for (int ii = 0; ii < selectButtons_.Length; ++ii) {
                        // Buttons sit 65 px apart, centred on x=120, using integer division. With
                        // 2 buttons: 120 - 65/2 = 88, so the centres are 88 and 153. With 3
                        // buttons the centres are 55, 120 and 185.
                        int bCenter = 120 - (selectButtons_.Length - 1) * buttonStep / 2 + ii * buttonStep;
                        if (ii == select_) {
                            g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
                            // The highlight is 4 px wider on each side than the touch area below:
                            // it starts at centre - width/2 - 9 and spans width + 18.
                            g.FillRect(bCenter - width / 2 - 5 - 4, 153, width + 10 + 8, 16);
                        }
                        g.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
                        g.DrawString(selectButtons_[ii], bCenter, 155, 2);
                        // A single button registers one area with no rectangle. With several
                        // buttons, each gets its own 14 px high area whose value ORs its index ii
                        // into 131072, so the handler can tell which one was hit.
                        if (selectButtons_.Length == 1) {
                            GameView.AddTouch(2);
                        } else {
                            GameView.AddTouch(g, 2, (int)(bCenter - width / 2 - 5), 154, (int)(width + 10), 14, 131072 | ii);
                        }
                    }
                }
            } else if (type_ == TYPE_MAIN_MENU) {
                // The main menu's rows are drawn by DrawMenu with style 0. The row layout used
                // below (10 + 25 per row) must match DrawMenu's.
                DrawMenu(g, 0);

                // Finds the row index of the MENU_DEVELOP entry. If the entry appears more than
                // once, the last match wins.
                int ewIndex = -1;
                for (int k = 0; k < menus_.Length; ++k) {
                    if (menus_[k][0] == MENU_DEVELOP) {
                        ewIndex = k;
                    }
                }
                // The research progress strip is drawn only when the develop row exists and a
                // development item is stored, where -1 means none.
                if (ewIndex != -1 && apdat_.save_.ints[AppData.SAVEI_DEVELOP_ITEM] != -1) {
                    int itemId = apdat_.save_.ints[AppData.SAVEI_DEVELOP_ITEM];
                    // Row y is 10 + 25 * index, so row 2 gives yy=60, and the bar is drawn 4 px
                    // higher at 56.
                    int yy = 10 + 25 * ewIndex;
                    // On screens 240 px wide or narrower the bar is 148 wide. On wider screens -1
                    // is passed instead, and the label moves 15 px right to match.
                    apdat_.DrawSebScale(g, 85, yy - 4, apdat_.resCom_.seb[AppData.RESCOM_SEB_MENUPRGBAR], 0, view_.GetGameWidth() > 240 ? -1 : 148, -1);
                    ItemData itemData = apdat_.itemData_[itemId];
                    g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
                    g.DrawString(LF("10,,+1"), itemData.name_ + " " + apdat_.GetResearchRatio() + "%", 170 + (view_.GetGameWidth() > 240 ? 15 : 0), yy, 2);
                }

                GameView.AddTouch(4, 22, TouchOption.Create(2));
                Image img = apdat_.resCom_.img[99];
                // The optional side buttons are 50 px in from the right edge, at y 50 and 100,
                // each with a 43x43 touch area. Each one depends on its own setting in
                // GameDefines.
                int sideX = view_.GetGameWidth() - 50;
                Image img2 = apdat_.resCom_.img[100];
                if (GameDefines.isshowbutton) {
                    g.DrawImage(img, sideX, 50);
                    GameView.AddTouch(g, 4, sideX, 50, 43, 43, 851968);
                }
                if (GameDefines.siteArr[1] == "1") {
                    g.DrawImage(img2, sideX, 100);
                    GameView.AddTouch(g, 4, sideX, 100, 43, 43, 917504);
                }
            } else if (type_ == TYPE_RESIDENT_MENU || type_ == TYPE_DEVELOP_MENU || type_ == TYPE_INFO_MENU || type_ == TYPE_SYSTEM_MENU || type_ == TYPE_SORT_MENU || type_ == TYPE_SAVE_MENU) {
                // All secondary menus share DrawMenu style 1 and the same touch registration.
                // Their contents come from DrawMenu, not from this branch.
                DrawMenu(g, 1);

                GameView.AddTouch(4, 22, TouchOption.Create(2));
            } else if (type_ == TYPE_TALK) {
                // The speaker is taken from apdat_.characters_ by humanCharaIndex_, so that index
                // must be valid while the talk form is shown.
                Character character = apdat_.characters_[humanCharaIndex_];

                apdat_.DrawWindow(g, 204, 132, 0, "会話ウィンドウ");
                apdat_.DrawBox(g, 26, 81, 213, 158);

                apdat_.resCom_.seb[AppData.RESCOM_SEB_FUKITAIL].Draw(g, 170, 155, apdat_.resCom_.img, -1);

                // The push marker appears only after textLay_ reports IsEnd, so it signals that
                // the current text is finished.
                textLay_.Draw(g, 36, 90);
                if (textLay_.IsEnd()) {
                    apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 201, 151, apdat_.resCom_.img, -1);
                }

                g.SetColor(Graphics.GetColorOfRGB(28, 61, 25));
                g.DrawString(character.name_, 104, 166, 2);

                int motion = character.GetDefaultMotionSeb(2);
                // A character with resourceId_ -1 has no body sprite and is drawn with the
                // assistant talk sprite. Other characters are drawn with motion 2 of their default
                // set.
                if (character.resourceId_ == -1) {
                    apdat_.resCom_.seb[AppData.RESCOM_SEB_TALK_ASSIST].Draw(g, 186, 171, apdat_.resCom_.img, -1);
                } else {
                    apdat_.DrawHuman(g, 186, 179, motion, 0, 3, character);
                }

                GameView.AddTouch(2);
            } else if (type_ == TYPE_EVENT) {
                // Event windows add a stricter rule than the stacking check: they draw only while
                // they are the top form.
                if (!apdat_.IsTopForm(this)) {
                    return;
                }

                apdat_.DrawWindow(g, 200, 170, 0, "イベント");
                apdat_.DrawBox(g, 26, 54, 212, 199);

                // eventIds_[page_] picks the event's resources. frame2_ loops over the frames of
                // the event picture, and frame_ keeps counting up, one per draw, to time the text
                // reveal.
                int eventId = eventIds_[page_];
                int yy = 56;
                resEvents_[eventId].seb[0].DrawFrame(g, 29, yy + 2, resEvents_[eventId].img, frame2_, -1);
                ++frame2_;
                frame2_ %= resEvents_[eventId].seb[0].GetMaxFrame();
                ++frame_;
                // The text is revealed top-down by a clip that grows 3 px per draw up to the full
                // 49 px. For example, frame_=10 shows 30 px, and from frame_=17 (51 px) the clip
                // stays at 49.
                int h = frame_ * 3;
                if (h >= 49) {
                    h = 49;
                }
                g.SetClip(28, yy + 94, 182, h);
                TextLayout.Draw(g, eventTexts_[page_], 28, yy + 94, 182, 49, Graphics.GetColorOfRGB(37, 35, 54), 4, 2);
                // The clip is switched to the picture area so that the character sprites drawn
                // next cannot spill outside the image frame.
                g.SetClip(30, yy + 2 + 1, 178, 79);

                int charStep = 46;
                // Only event ids 0 and 1 animate characters, each with its own table of vertical
                // offsets. Other events show just the picture and text.
                if (eventId == 0 || eventId == 1) {
                    int[] lyTable;
                    if (eventId == 0) {
                        lyTable = new int[] {
                            10,9,8,7,6,5,4,3,2,1,0,0,0,0,0,0,1,2,3,4,4,3,2,1,0
                        };
                    } else {
                        lyTable = new int[] {
                            0,0,1,1,2,2,3,4,4,5,5,6,6,7,7,6,5,4,3,2,1,1,1,2,3
                        };
                    }
                    h = 0;
                    // Reuses h as the character index. Each character's counter in eventAnim_
                    // moves on by one per draw, and table index counter/2 holds each offset for
                    // two frames. A negative counter stays on the first entry, and a counter past
                    // the end stays on the last. Example: a counter of 9 gives index 4, an offset
                    // of 6 for event 0 and 2 for event 1.
                    for (; h < eventAnim_.Length; ++h) {
                        int ly = lyTable[0];
                        if (eventAnim_[h] >= 0) {
                            if (lyTable.Length > eventAnim_[h] / 2) {
                                ly = lyTable[eventAnim_[h] / 2];
                            } else {
                                ly = lyTable[lyTable.Length - 1];
                            }
                        }
                        // Characters are 46 px apart around x=120, so h=0, 1 and 2 land at 74, 120
                        // and 166. The frame index h picks each one's sprite from seb[1].
                        resEvents_[eventId].seb[1].DrawFrame(g, 120 - charStep + h * charStep, yy + 82 + ly, resEvents_[eventId].img, h, -1);
                        ++eventAnim_[h];
                    }
                }

                // The clip is cleared before the push marker so the marker is not cut off. The
                // marker appears from frame_ 17, the first draw at which the text clip is at its
                // full height.
                g.ClearClip();
                if (frame_ >= 17) {
                    apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 203, yy + 145, apdat_.resCom_.img, -1);
                }

                GameView.AddTouch(2);
            } else if (type_ == TYPE_CONFIG) {
                // The returned array is used here as box top [4], right [5], bottom [6] and left
                // [7]. The rows start 10 px inside the top-left corner.
                int[] configFrame = DrawWindow(g, 210, 190, "設定", 4, 4, 39, 80, 4);
                int bx = configFrame[7] + 10;
                int ty = configFrame[4] + 10;
                int strideHeight = 24;
                int valueX = bx + 65;
                int valueEnd = configFrame[5] - 15;
                // Five setting rows, each 24 px tall, with values drawn from valueX to valueEnd.
                for (int i = 0; i < 5; ++i) {
                    int width = 36;
                    // The highlight behind a row name is wider for the BGM and SE rows (54) and
                    // the orientation row (48). Outside Japanese a fixed 56 is always used.
                    if (i == CONFIG_BGM || i == CONFIG_SE) {
                        width = 54;
                    }
                    else if (i == CONFIG_ORIENTATION) {
                        width = 48;
                    }

                    if (select_ == i) {
                        g.SetColor(159, 189, 255);
                        if (MyFormBase.Jp()) {
                            g.FillRect(bx - 1, ty - 1, width + 2, 14);
                        } else {
                            g.FillRect(bx - 1, ty - 1, 56, 14);
                        }
                    }

                    int x = bx + 30;
                    // Each row's name area reaches from x=-120 to x, so the left edge also selects
                    // the row. Its value ORs the row index into 131072.
                    GameView.AddTouch(g, 6, -120, ty - 6, 120 + x, strideHeight,
                        131072 | i);
                    g.SetColor(30, 30, 30);
                    g.DrawString(CONFIG_NAMES[i], bx, ty);
                    // Rows flagged in CONFIG_VALUE_REVERSE store the opposite of what is shown.
                    // (v+1)%2 turns 0 into 1 and 1 into 0.
                    int value = GetTouchValue(CONFIG_VALUES[i], 0);
                    if (CONFIG_VALUE_REVERSE[i]) {
                        value = (value + 1) % 2;
                    }
                    // Volume rows show the number and add three touch areas: a left step zone
                    // (21), a right step zone (20), and a drag track (19) between valueX+25 and
                    // valueEnd-25.
                    if (i == CONFIG_BGM || i == CONFIG_SE) {
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString((long)value, valueX - 12, ty, 4);

                        GameView.AddTouch(g, 21, x, ty - 6, valueX + 20 - x, strideHeight,
                            131072 | i, TouchOption.Create().ExtendValues(65552));
                        GameView.AddTouch(g, 20, valueEnd - 20, ty - 6, 240, strideHeight,
                            131072 | i, TouchOption.Create().ExtendValues(65554));
                        // The drag track's x adds g.GetOriginX(), so its start is given after the
                        // current drawing origin is applied. Its ExtendValues carries the row
                        // index as the other areas do.
                        GameView.AddTouch(g, 19, valueX + 25, ty - 6,
                            valueEnd - valueX - 50, strideHeight,
                            CONFIG_VALUES[i], TouchOption.Drag(g.GetOriginX() + valueX + 25,
                            g.GetOriginY(), valueEnd - valueX - 50, 0, 6, 0).Flag(4).ExtendValues(131072 | i));
                    } else {
                        // Option rows place each choice in its own column of the area from valueX
                        // to valueEnd, centred on the midpoint of the [0] and [1] edges returned
                        // by GetEvenlyDivisionArea.
                        for (int j = 0; j < CONFIG_VALUE_NAMES[i].Length; ++j) {
                            int[] evenlyDivArea = apdat_.GetEvenlyDivisionArea(valueX, valueEnd, 2, j, 2);

                            bool isCurrent = false;
                            // The orientation row marks choice 0 when the value is -1 and choice 1
                            // for any other value. This differs from the plain index match used by
                            // the other rows.
                            if (i == CONFIG_ORIENTATION) {
                                if (j == 0 && value == -1) {
                                    isCurrent = true;
                                }
                                if (j == 1 && value != -1) {
                                    isCurrent = true;
                                }
                            } else {
                                if (value == j) {
                                    isCurrent = true;
                                }
                            }
                            if (isCurrent) {
                                g.SetColor(159, 189, 255);
                                // The highlight is 54 px wide and starts 27 px left of the column
                                // centre, so it is centred on the choice label.
                                g.FillRect(evenlyDivArea[0] + (evenlyDivArea[1] - evenlyDivArea[0]) / 2 - 26 - 1,
                                    ty - 1, 54, 14);
                            }
                            g.SetColor(30, 30, 30);

                            // Speed choice 0 is greyed out until the SYSSAVEI_OPEN_HIGHSPEED
                            // system save value is non-zero. The continue below still lets its
                            // label draw but skips its touch area.
                            if (i == CONFIG_SPEED && j == 0 && apdat_.sysSave_.ints[AppData.SYSSAVEI_OPEN_HIGHSPEED] == 0) {
                                g.SetColor(128, 128, 128);
                            }
                            g.DrawString(CONFIG_VALUE_NAMES[i][j],
                                evenlyDivArea[0] + (evenlyDivArea[1] - evenlyDivArea[0]) / 2, ty, 2);

                            if (i == CONFIG_SPEED && j == 0 && apdat_.sysSave_.ints[AppData.SYSSAVEI_OPEN_HIGHSPEED] == 0) {
                                continue;
                            }

                            int val;
                            // This is the value stored when a choice is touched. Orientation
                            // choice 0 stores -1 and choice 1 stores the app's current
                            // orientation. Other rows store j, flipped for reversed rows so the
                            // stored form matches what GetTouchValue read above.
                            if (i == CONFIG_ORIENTATION) {
                                if (j == 0) {
                                    val = -1;
                                } else {
                                    val = app_.GetOrientation();
                                }
                            } else {
                                val = j;
                                if (CONFIG_VALUE_REVERSE[i]) {
                                    val = (val + 1) % 2;
                                }
                            }

                            // The first choice's area reaches left to x, and later choices reach
                            // 240 px to the right. Together they cover the gaps between labels.
                            if (j == 0) {
                                GameView.AddTouch(g, 6, x, ty - 6,
                                    evenlyDivArea[1] + 2 - x, strideHeight, Tv(CONFIG_VALUES[i], val),
                                    TouchOption.Create().ExtendValues(131072 | i));
                            }
                            else {
                                GameView.AddTouch(g, 6, evenlyDivArea[0] - 2,
                                    ty - 6, 240, strideHeight,
                                    Tv(CONFIG_VALUES[i], val), TouchOption.Create().ExtendValues(131072 | i));
                            }
                        }
                        // The side arrows bob outward by loopCounter_ % 20 / 5, which cycles 0 to
                        // 3, one step every 5 ticks.
                        apdat_.resCom_.DrawSeb(g, bx - 7 - loopCounter_ % 20 / 5, ty + 4, AppData.RESCOM_SEB_BARW, 3);
                        apdat_.resCom_.DrawSeb(g, valueEnd + loopCounter_ % 20 / 5, ty + 4, AppData.RESCOM_SEB_BARW, 1);
                    }

                    ty += strideHeight;
                }

                // The help text under the box follows the selected row. The orientation, quality,
                // speed and volume rows have help lines.
                ty = GetBoxFooterY(configFrame[6]);
                if (select_ == CONFIG_QUALITY) {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("速度優先にすると一部の演出や", configFrame[7] + 15, ty, 17);
                    g.DrawString("表示が削除されます", configFrame[7] + 15, ty + 18, 17);
                } else if (select_ == CONFIG_SPEED) {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("ゲームの動作速度を変更します", configFrame[7] + 15, ty, 17);

                    g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                    // The speed row's second line is red and is drawn without the anchor value the
                    // other help lines use.
                    g.DrawString("ｹﾞｰﾑをｸﾘｱすると変更できます", configFrame[7] + 15, ty + 18);
                } else if (select_ == CONFIG_BGM || select_ == CONFIG_SE) {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("ゲーム中のボリュームを", configFrame[7] + 15, ty, 17);
                    g.DrawString("設定します", configFrame[7] + 15, ty + 18, 17);
                } else if (select_ == CONFIG_ORIENTATION) {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("本体の向きに合わせて", configFrame[7] + 15, ty, 17);
                    g.DrawString("画面を回転するか設定します", configFrame[7] + 15, ty + 18, 17);
                }
            } else if (type_ == TYPE_MANUAL) {
                // Outside Japanese, lx=40 widens the window by 40 and moves the box and arrows 20
                // px further out on each side.
                int lx = 0;
                if (!MyFormBase.Jp()) {
                    lx = 40;
                }
                apdat_.DrawWindow(g, 180 + lx, 180, 0, LT("遊び方 ") + (page_ + 1) + "/" + apdat_.manualTexts_.Length);
                // The page arrows are drawn by AddTouch itself from the BARW sprite. They bob with
                // frame_ % 20 / 5.
                GameView.AddTouch(g, 1, 44 - frame_ % 20 / 5 - lx / 2, 37,
                        apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, 16);
                GameView.AddTouch(g, 1, 193 + frame_ % 20 / 5 + lx / 2, 37,
                        apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, 18);
                apdat_.DrawBox(g, 37 - lx / 2, 55, 203 + lx / 2, 202);
                // The last manual page is a fixed credits scene with characters. Every other page
                // draws textLay_.
                if (page_ == apdat_.manualTexts_.Length - 1) {
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString("このゲームについて", 120, 70, 2);

                    int motion = apdat_.characters_[1].GetDefaultMotionSeb(11);
                    // motionFrame wraps frame2_ to the motion's frame count, so the animation
                    // loops. The scene indexes characters 1 and the last three, so it needs at
                    // least four characters.
                    int motionFrame = frame2_ % apdat_.resBBody_.seb[motion].GetMaxFrame();
                    int last = apdat_.characters_.Length;

                    apdat_.DrawHuman(g, 113, 127, apdat_.characters_[last - 3].GetDefaultMotionSeb(2), 0, 3, apdat_.characters_[last - 3]);

                    apdat_.resChip_.DrawSeb(g, 100, 130, apdat_.chipModels_[12].seb_, 0);
                    apdat_.DrawHuman(g, 140, 152, apdat_.characters_[1].GetDefaultMotionSeb(11), motionFrame, 0, apdat_.characters_[1]);

                    apdat_.DrawHuman(g, 92, 135, apdat_.characters_[last - 2].GetDefaultMotionSeb(8),
                        frame2_ % apdat_.resNBody_.seb[apdat_.characters_[last - 2].GetDefaultMotionSeb(8)].GetMaxFrame(), 3, apdat_.characters_[last - 2]);

                    apdat_.DrawHuman(g, 90, 155, apdat_.characters_[last - 1].GetDefaultMotionSeb(2),
                        frame2_ % apdat_.resNBody_.seb[apdat_.characters_[last - 1].GetDefaultMotionSeb(2)].GetMaxFrame(), 3, apdat_.characters_[last - 1]);

                    // The title gets a " Lite" suffix when Config.TRIAL_VERSION is set.
                    g.DrawString(LT("アストロ探検隊") + (Config.TRIAL_VERSION ? " Lite" : string.Empty), 120, 162, 2);
                    g.DrawString("(C)サンプル工房", 120, 178, 2);
                } else {
                    textLay_.Draw(g, 48 - lx / 2, 70);
                }

                GameView.AddTouch(2, TouchOption.Create(2));
            } else if (type_ == TYPE_NEWS) {
                // The title shows page_+1 out of pagesNum_. The page arrows are drawn and
                // touchable only when there is more than one page.
                apdat_.DrawWindow(g, 180, 180, 0,
                        LT("アストロ通信 ") + (MyFormBase.Jp() ? string.Empty : " ") + (page_ + 1) + "/" + pagesNum_ + string.Empty);
                if (pagesNum_ > 1) {
                    GameView.AddTouch(g, 1, 44 - frame_ % 20 / 5, 37, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, 16);
                    GameView.AddTouch(g, 1, 193 + frame_ % 20 / 5, 37, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, 18);
                }
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));

                // Month and week are stored from zero and shown plus one, passed to LT as
                // tab-separated arguments. A stored 0 and 2 show as month 1, week 3.
                string dateStr = LT("<0>月 <1>週",
                    (apdat_.save_.ints[AppData.SAVEI_MONTH] + 1) + "\t" +
                    (apdat_.save_.ints[AppData.SAVEI_WEEK] + 1));
                g.DrawString(LF("10,+3,+5"), dateStr, 165, 57, 4);

                apdat_.DrawBox(g, 37, 73, 203, 202);
                apdat_.resCom_.seb[AppData.RESCOM_SEB_NEWS].DrawFrame(g, 40, 70, apdat_.resCom_.img, 0, -1);
                apdat_.resCom_.seb[AppData.RESCOM_SEB_NEWS].DrawFrame(g, 175, 72, apdat_.resCom_.img, 1, -1);
                // The third argument moves on by 108 (18 * 6) for each page, and the text for
                // page_ is drawn from that value.
                textLay_.Draw(g, 47, 85, page_ * 18 * 6);

                GameView.AddTouch(2, TouchOption.Create(2));
            } else if (type_ == TYPE_WAIT || type_ == TYPE_ENDING || type_ == TYPE_LAB) {
            } else if (type_ == TYPE_CLEARPOINT) {
                // The clear-point window lists scored items page by page. oy moves the whole
                // layout down 12 px.
                apdat_.DrawWindow(g, 228, 166, 11, "クリアポイント");
                int oy = 12;
                apdat_.DrawBox(g, 13, oy + 73, 223, oy + 183);

                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                // The heading letter is 'A' + page_, so page 0 shows A and page 2 shows C.
                g.DrawString(LT("ｸﾘｱﾎﾟｲﾝﾄの計算") + " " + (char)('A' + page_), 120, oy + 58, 2);
                int line = 0;
                int index = 0;
                // POINT_PAGE holds each page's end index, so a page covers items from the previous
                // page's end up to its own end minus one. Only items up to select_ are drawn, so
                // raising select_ reveals the lines one at a time.
                if (page_ > 0) {
                    index = POINT_PAGE[page_ - 1];
                }
                for (; index <= select_ && index < POINT_PAGE[page_]; ++index) {
                    // A page's last item is drawn centred under the box instead of as a list line,
                    // and ends the loop. With POINT_PAGE[0]=4, items 0 to 2 are list lines and
                    // item 3 goes under the box.
                    if (index == POINT_PAGE[page_] - 1) {
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(edItems_[index], 120, oy + 183 + 3, 2);
                        break;
                    }
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF(",-10"), edItems_[index], 26, oy + 76 + 6 + 16 * line);
                    // An item whose POINT_LINES value is 2 puts its points on the next line, so it
                    // takes two 16 px lines.
                    if (POINT_LINES[index] == 2) {
                        ++line;
                    }
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 60));
                    g.DrawString(LT("= + <0>P", AppData.CommaSeparate(edEffectPoints_[index])), 214, oy + 76 + 6 + 16 * line, 4);
                    ++line;
                }

                // Next appears, with its touch area, only once select_ has gone past the last item
                // of the page.
                if (select_ == POINT_PAGE[page_]) {
                    DrawCommand(g, "次へ", 223, 186 + oy, 4, true, 1, false);
                    GameView.AddTouch(2);
                }
            } else if (type_ == TYPE_BUILD) {
                // The build palette opens over three draws: frame_ climbs to steps (3), and every
                // size is scaled by frame_/steps. The window width goes 51, 102, 153.
                int steps = 3;
                int winWidth = 153;
                int winHeight = 188;
                // left works out as (240-153)/2 - 64 = -21, so the window's left edge at left+64
                // is x=43.
                int left = (240 - winWidth) / 2 - 64;
                frame_++;
                if (frame_ > steps) {
                    frame_ = steps;
                }
                g.SetColor(Graphics.GetColorOfRGB(15, 31, 72));
                g.DrawRect(left + 64, 24, winWidth * frame_ / steps, winHeight * frame_ / steps);
                g.SetColor(Graphics.GetColorOfRGB(15, 31, 72));
                g.DrawRect(left + 64, 24, (winWidth - 1) * frame_ / steps, (winHeight - 1) * frame_ / steps);
                g.SetColor(Graphics.GetColorOfRGB(97, 169, 255));
                g.DrawRect(left + 65, 25, (winWidth - 2) * frame_ / steps, (winHeight - 2) * frame_ / steps);
                g.SetColor(Graphics.GetColorOfRGB(97, 169, 255));
                g.DrawRect(left + 65, 25, (winWidth - 3) * frame_ / steps, (winHeight - 3) * frame_ / steps);

                int tabWidth = 50;
                string[] tabNames = new string[] { "環境", "労働", "観光" };
                int[] tabCategories = new int[] { 0, 1, 2 };
                // The three tabs sit at x 45, 95 and 145. Their sprite scale is 1000 * frame_ /
                // steps, giving 333, 666 and 1000 as the window opens.
                for (int tab = 0; tab < 3; ++tab) {
                    int scale = 1000 * frame_ / steps;
                    int tabX = left + 66 + tabWidth * tab;
                    apdat_.DrawSeb(g, tabX, 26, apdat_.resCom_.seb[AppData.RESCOM_SEB_GRBAR], apdat_.resCom_.img, 2, scale, scale);
                    if (tab == buildCategory_) {
                        apdat_.DrawSeb(g, tabX + 2, 28, apdat_.resCom_.seb[AppData.RESCOM_SEB_WNDBAR], apdat_.resCom_.img, 0, scale, scale, tabWidth - 4, -1);
                        g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    } else {
                        g.SetColor(Graphics.GetColorOfRGB(102, 102, 102));
                    }
                    g.DrawString(LF("10,,+1"), tabNames[tab], tabX + tabWidth / 2 + 1, 30, 2);

                    // A tab gets the NEW badge when any chip model flagged in newChipModels_
                    // belongs to that tab's category. The search stops at the first match.
                    bool hasNew = false;
                    for (int k = 0; k < apdat_.newChipModels_.Length; ++k) {
                        if (!apdat_.newChipModels_[k]) {
                            continue;
                        }
                        if (apdat_.chipModels_[k].category_ == tabCategories[tab]) {
                            hasNew = true;
                            break;
                        }
                    }
                    if (hasNew) {
                        apdat_.resCom_.DrawSeb(g, tabX + 3, 24, AppData.RESCOM_SEB_NEW);
                    }
                }

                int cellWidth = 72;
                int cellHeight = 41;
                // Eight cells in 2 columns by 4 rows, at x 45 and 117. Cell n shows list entry
                // scrollValue_*2 + n, so scrollValue_ counts rows. The cell's outer fill and touch
                // width use the literal 3, which equals steps.
                for (int n = 0; n < 8; ++n) {
                    int col = n % 2;
                    int row = n / 2;
                    int cellX = left + 66 + cellWidth * col;
                    g.SetColor(Graphics.GetColorOfRGB(97, 169, 255));
                    g.FillRect(cellX, 46 + cellHeight * row, (cellWidth + 1) * frame_ / 3, (cellHeight + 2) * frame_ / steps);
                    g.SetColor(Graphics.GetColorOfRGB(52, 102, 255));
                    g.DrawRect(cellX + 1, 47 + cellHeight * row, (cellWidth - 2) * frame_ / steps, (cellHeight - 1) * frame_ / steps);
                    g.SetColor(Graphics.GetColorOfRGB(50, 85, 102));
                    g.DrawRect(cellX + 2, 48 + cellHeight * row, (cellWidth - 4) * frame_ / steps, (cellHeight - 3) * frame_ / steps);
                    g.SetColor(Graphics.GetColorOfRGB(24, 56, 79));
                    g.FillRect(cellX + 3, 49 + cellHeight * row, (cellWidth - 5) * frame_ / steps, (cellHeight - 4) * frame_ / steps);
                    if (select_ == scrollValue_ * 2 + n) {
                        apdat_.resCom_.DrawSeb(g, cellX + 3, 49 + cellHeight * row, AppData.RESCOM_SEB_BUILD_SELECT);
                    }
                    // A cell's touch value ORs its list index into 131072, and cells in the left
                    // column get 10 px of extra margin on the left. Empty cells are touchable too.
                    GameView.AddTouch(g, 11, cellX, 46 + cellHeight * row, (cellWidth + 1) * frame_ / 3, (cellHeight + 2) * frame_ / steps,
                        131072 | scrollValue_ * 2 + n, TouchOption.Create(16).Margin(col == 0 ? 10 : 0, 0, 0, 0));

                    int listIndex = scrollValue_ * 2 + n;
                    // Cells past the end of the current category's list show only their
                    // background.
                    if (listIndex < buildList_[buildCategory_].Length) {
                        g.SetClip(cellX + 3, 49 + cellHeight * row, (cellWidth - 5) * frame_ / steps, (cellHeight - 4) * frame_ / steps);
                        int chipX = cellX + 3 + (cellWidth - 40) / 2 - 2;
                        int chipY = 49 + cellHeight * row + 44 - 2 - 25;
                        int[] entry = buildList_[buildCategory_][listIndex];
                        // An entry whose first value is -1 is the demolish choice and is drawn
                        // with the destruct sprite. Otherwise entry[1] indexes chipModels_, and
                        // entry[0] is shown as a number when the model passes Check(8).
                        if (entry[0] == -1) {
                            apdat_.resGame_.seb[AppData.RESGAME_SEB_DESTRUCT].Draw(g, chipX, chipY, apdat_.resGame_.img, -1);
                        } else {
                            data.ChipModel chipModel = apdat_.chipModels_[entry[1]];
                            ResourceManager res = apdat_.resChip_;
                            // seb_ values of 100 or more pick the seasonal chip resource, and seb_
                            // % 100 is the index, so 105 draws seasonal sprite 5.
                            if (chipModel.seb_ >= 100) {
                                res = apdat_.resChipSeason_;
                            }
                            res.seb[chipModel.seb_ % 100].DrawFrame(g, chipX, chipY, res.img, chipModel.frame_, -1);
                            if (apdat_.newChipModels_[chipModel.id_]) {
                                apdat_.resCom_.DrawSeb(g, cellX + 3 + 2, 49 + cellHeight * row + 3, AppData.RESCOM_SEB_NEW);
                            }
                            if (chipModel.Check(8)) {
                                chipX = cellX + 3 + (cellWidth - 5);
                                chipY = 49 + cellHeight * row;
                                apdat_.DrawNumImage(g, 93, "<" + entry[0], chipX - 2, chipY + 3, 2, 4);
                            }
                        }
                        g.ClearClip();
                    }
                }
                // The tab touch areas are 54x20 with value 327680 | tab. They are added after the
                // cells.
                for (int tab = 0; tab < 3; ++tab) {
                    int tabX = left + 66 + tabWidth * tab;
                    GameView.AddTouch(g, 3, tabX, 26, 54, 20, 327680 | tab, TouchOption.Create().Margin(0, 0, 30, 0));
                }
                // The scroll bar area is given the number of rows, (length + 1) / 2, so 7 entries
                // give 4 rows.
                GameView.AddTouch(g, 14, left + 64 + winWidth - 6, 47, 3, 163, 262144,
                    TouchOption.Create(new int[] { (buildList_[buildCategory_].Length + 1) / 2, 3, 131072 }));
                GameView.AddTouch(g, 18, left + 64 + 10 - loopCounter_ % 20 / 5 - 5, 35, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 3, 16,
                    TouchOption.Create().Margin(20, 5, 20, 5));
                GameView.AddTouch(g, 18, left + 64 + winWidth - 10 + loopCounter_ % 20 / 5, 35, apdat_.resCom_.seb[AppData.RESCOM_SEB_BARW], 1, 18,
                    TouchOption.Create().Margin(5, 20, 20, 5));
                // The finger is placed from select_ relative to the first visible row, so it lines
                // up only while select_ is one of the eight visible cells.
                int selCol = (select_ - scrollValue_ * 2) % 2;
                int selRow = (select_ - scrollValue_ * 2) / 2;
                apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, left + 135 + cellWidth * selCol, 80 + cellHeight * selRow - 2, apdat_.resCom_.img, -1);

                // The bottom bar is drawn in screen coordinates: the origin is reset, and in pad
                // mode 2 the bar moves right by the side soft-key width.
                g.SetOrigin(0, 0);
                int barX = 0;
                if (pad_.GetMode() == 2) {
                    barX += view_.GetSideSoftWidth();
                }
                // The bar spans at least 240 plus both side widths, or the game width if that is
                // larger, and the side widths are taken off again when drawing.
                int barWidth = AppData.ClampMin(view_.GetGameWidth(), 240 + view_.GetSideSoftWidth() * 2);
                // BeginTempRender returns the Graphics used for the bar, and EndTempRender returns
                // the one to go on with, so g must be reassigned both times.
                g = apdat_.BeginTempRender(g);
                apdat_.DrawSebScale(g, barX, view_.GetGameHeight() - 22 - configData_[type_][2], apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMBAR], 0, barWidth - view_.GetSideSoftWidth() * 2, -1);
                if (select_ < buildList_[buildCategory_].Length) {
                    int[] selected = buildList_[buildCategory_][select_];
                    string buildName = string.Empty;
                    int price = -1;
                    int buildUpkeep = -1;
                    // The demolish entry has no cost, so price stays -1 and the upkeep and build
                    // cost line is skipped.
                    if (selected[0] == -1) {
                        buildName = "撤去";
                    } else {
                        buildName = apdat_.chipModels_[selected[1]].name_;
                        price = apdat_.chipModels_[selected[1]].price_;
                        buildUpkeep = apdat_.chipModels_[selected[1]].upkeep_;
                    }
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(LF("10,,+1"), buildName, barX + 8, view_.GetGameHeight() - 17 + 1 - configData_[type_][2]);
                    if (price != -1) {
                        int costY = view_.GetGameHeight() - 17 + 1;
                        if (MyFormBase.Jp()) {
                            g.DrawString("維持", barX + 88 + 6 - 12, costY);
                            g.DrawString(YEN("万", buildUpkeep), 148, costY, 4);
                            g.DrawString("建設", barX + 160, costY);
                            // The build price is red when it is more than the saved money and blue
                            // otherwise. Outside Japanese the colour is set with co tags inside
                            // the TextLayout string.
                            if (price > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
                                g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                            } else {
                                g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
                            }
                            g.DrawString(YEN("万", price), barX + 232, costY, 4);
                        } else {
                            string colorTag;
                            if (price > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
                                colorTag = "<co=C80000>";
                            } else {
                                colorTag = "<co=0000C8>";
                            }
                            string costText = LT("維持") + "  " + YEN("万", buildUpkeep) + "   " + LT("建設") + "  " + colorTag + YEN("万", price) + "</co>";
                            TextLayout.Draw(LF("10,,+1"), g, costText, barX + 232, costY, -1, -1, Graphics.GetColorOfRGB(30, 30, 30), 2, 4);
                        }
                    }
                }
                g = apdat_.EndTempRender(g, 30);
            } else if (type_ == TYPE_BUILD_INFO) {
                // The building info window describes mapchip_. Each stat row below is added only
                // when it applies and moves y down 16.
                data.ChipModel model = mapchip_.GetModel();
                int upkeep = mapchip_.GetUpkeep();

                int[] win = DrawWindow(g, 218, 174, "建物情報", 8, 24, 21, 0, 4);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(mapchip_.GetModel().name_, 120, win[4] - 14, 2);
                int x = win[7] + 10;
                int y = win[4] + 7;
                int labelX = x + 70;
                y += 5;
                // oldY records where the rows begin, so the chip image can be centred later if no
                // row was printed.
                int oldY = y;

                // Models that pass Check(4194304) show the map chip's live sightseeing value
                // instead of the model's fixed one.
                if (model.sightseeing_ > 0 || model.Check(4194304)) {
                    int sightseeing = model.sightseeing_;
                    string name = "観光度";
                    if (model.Check(4194304)) {
                        sightseeing = mapchip_.GetSightseeing();
                    }
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,-16,+1"), name, labelX, y);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(LF("10,+5,+1"), StringUtil.Replace(LT(" "), "<0>", java.lang.JString.ValueOf(sightseeing)), win[5] - 10, y, 4);
                    y += 16;
                }

                if (upkeep > 0) {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,-16,+1"), "維持費", labelX, y);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    string upkeepStr = StringUtil.Replace(LT("<0>/月"), "<0>", YEN("万", upkeep));
                    g.DrawString(LF("10,+5,+1"), upkeepStr, win[5] - 10, y, 4);
                    y += 16;
                }

                if (mapchip_.Check(32768)) {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,-16,+1"), "住民", labelX, y);
                    string residentName = "--------";
                    if (mapchip_.humans_.Size() > 0) {
                        residentName = ((Human) mapchip_.humans_.FirstElement()).GetCharacter().name_;
                    }
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(LF("10,+5,+1"), residentName, win[5] - 10, y, 4);
                    y += 16;
                }

                // A single combined flag check decides whether the product rows appear. The label
                // then depends on flag 33554432 first, then flag 262144, and otherwise keeps the
                // default.
                if (mapchip_.Check(50593920)) {
                    string label = "生産品";
                    int itemId = mapchip_.GetPlantItem();
                    if (mapchip_.Check(33554432)) {
                        label = "加工品";
                    } else if (mapchip_.Check(262144)) {
                        label = "製品";
                    }

                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,-16,+1"), label, labelX, y);
                    y += 16;

                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    if (itemId != -1) {
                        if (MyFormBase.Jp()) {
                            g.DrawString(LF("10,,+1"), apdat_.itemData_[itemId].name_, labelX + 12, y);
                            g.DrawString(LF("10,,+1"), YEN("万", apdat_.itemData_[itemId].price_),
                                win[5] - 10, y, 4);
                        } else {
                            TextLayout.Draw(LF("10,+5,+1"), g, apdat_.itemData_[itemId].name_
                                + "  " + YEN("万", apdat_.itemData_[itemId].price_), win[5] - 10, y,
                                -1, -1, Graphics.GetColorOfRGB(30, 30, 30), 2, 4);
                        }
                    } else {
                        g.DrawString(LF("10,,+1"), "----------", labelX + 12, y);
                    }
                    y += 16;

                    string stockStr = "--";
                    if (itemId != -1) {
                        stockStr = java.lang.JString.ValueOf(mapchip_.GetStock(itemId));
                    }
                    // Stock is shown as stock/capacity, with a counter suffix in Japanese. The
                    // stock shows "--" when no item is set.
                    string stockText = "<0>/<1>" + (MyFormBase.Jp() ? "個" : string.Empty);
                    stockText = StringUtil.Replace(stockText, "<0>", stockStr);
                    stockText = StringUtil.Replace(stockText, "<1>", string.Empty + model.capacity_);
                    g.DrawString(LF("10,+5,+1"), stockText, win[5] - 10, y, 4);
                    y += 16;
                }

                if (mapchip_.Check(1048576)) {
                    // The explore rows read the exploration record found by SearchExploreData(2,
                    // model.id_).
                    data.ExploreData exploreData = apdat_.SearchExploreData(2, model.id_);

                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,,+1"), "探索率", labelX, y);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(LF("10,+5,+1"), exploreData.GetExploreRatio(exploreData.exploreProgress_) + "% ", win[5] - 10, y, 4);
                    y += 16;

                    data.BattleFieldData bfd = exploreData.GetLastBattleField();

                    if (bfd != null && bfd.breed_ != 0) {
                        g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                        g.DrawString(LF("10,,+1"), "危険度", labelX, y);
                        // Danger = 10 + (breedCount_ / 2) * 90 / breed_, and the breed_ != 0 test
                        // prevents a division by zero. With breed_ 10 and breedCount_ 10: 10 +
                        // 5*90/10 = 55%.
                        int halfCount = bfd.breedCount_ / 2;
                        g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                        g.DrawString(LF("10,+5,+1"), java.lang.JString.ValueOf(10 + halfCount * 90 / bfd.breed_) + "% ", win[5] - 10, y, 4);
                        y += 16;
                    }

                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,,+1"), "探索難度", labelX, y);
                    // Draws difficulty_ + 1 filled stars, up to 5, placed right to left 14 px
                    // apart. The loop stops at the first star beyond the difficulty, so difficulty
                    // 2 shows 3 stars.
                    for (int star = 0; star < 5; ++star) {
                        int starFrame = 0;
                        if (star <= exploreData.difficulty_) {
                            starFrame = 1;
                        } else {
                            break;
                        }
                        apdat_.resCom_.DrawSeb(g, win[5] - 10 - 12 - star * 14, y - 1, AppData.RESCOM_SEB_STAR, starFrame);
                    }
                    y += 16;
                }

                if (mapchip_.Check(2048)) {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,,+1"), "手に入る研究ﾎﾟｲﾝﾄ", labelX, y);
                    y += 16;
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    string pointStr = string.Empty;
                    // data_[0] is divided by 100 for display: 300 shows "3", and 250 shows the
                    // range "2－3". data_[1] is shown as the usage fee.
                    if (model.data_[0] % 100 == 0) {
                        pointStr = string.Empty + model.data_[0] / 100;
                    } else {
                        pointStr = (model.data_[0] / 100) + "－" + (model.data_[0] / 100 + 1);
                    }
                    g.DrawString(LF("10,+5,+1"), StringUtil.Replace("<0>pt", "<0>", pointStr), win[5] - 10, y, 4);
                    y += 16;
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,,+1"), "利用料", labelX, y);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString(LF("10,+5,+1"), YEN("万", model.data_[1]), win[5] - 10, y, 4);
                    y += 16;
                }

                // The chip picture sits beside the stat rows, or is centred in the window when no
                // row was printed (y still equals oldY).
                int chipX = x + 10;
                if (oldY == y) {
                    chipX = win[7] + (win[5] - win[7]) / 2 - 20;
                }
                y = oldY - 5;
                int frame = mapchip_.GetFrame();
                // Chips passing Check(262272) show frame buildFrame_ / 100 instead of the chip's
                // own frame.
                if (mapchip_.Check(262272)) {
                    frame = buildFrame_ / 100;
                }
                mapchip_.GetResource().seb[model.seb_ % 100].DrawFrame(g, chipX, y + 35, mapchip_.GetResource().img, frame, -1);
                TextLayout.Draw(g, mapchip_.GetModel().explain_, win[7] + 8, win[6] - 5 - 28, win[5] - win[7] - 16, 28, Graphics.GetColorOfRGB(30, 30, 30), 4, 0);

                y = win[6] + 4;
                // A chip not reachable in findMapChips_ shows a red warning, and no command or
                // touch area is registered on that path.
                if (!apdat_.map_.findMapChips_[mapchip_.yi_][mapchip_.xi_]) {
                    g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
                    g.DrawString("陸地がつながっていません", 120, y, 2);
                } else {
                    g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                    // The first matching flag picks the one command. Resident info is greyed when
                    // the building has no residents. The explore command is greyed while a team is
                    // out or the explore flag is unset. Greyed commands still get their touch
                    // area.
                    if (mapchip_.Check(32768)) {
                        if (mapchip_.humans_.Size() == 0) {
                            g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                        }

                        int[] rect = DrawCommand(g, "住民の情報", 120, y, 2, true, 10, true);
                        GameView.AddTouch(g, 2, rect[0] - 20, rect[1] - 10, rect[2] + 40, rect[3] + 20);
                    } else if (mapchip_.Check(1048576)) {
                        g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                        if (apdat_.dispatchTeam_.Size() > 0 || !BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_EXPLORE)) {
                            g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
                        }

                        int[] rect = DrawCommand(g, "探索隊を向かわせる", 120, y, 2, true, 5, true);
                        GameView.AddTouch(g, 2, rect[0], rect[1] - 10, rect[2], rect[3] + 20);
                    } else if (mapchip_.Check(128)) {
                        int[] rect = DrawCommand(g, "生産品の詳細", 120, y, 2, true, true);
                        GameView.AddTouch(g, 2, rect[0] - 20, rect[1] - 10, rect[2] + 40, rect[3] + 20);
                    } else if (mapchip_.Check(262144)) {
                        int[] rect = DrawCommand(g, "製品の変更", 120, y, 2, true, true);
                        GameView.AddTouch(g, 2, rect[0] - 20, rect[1] - 10, rect[2] + 40, rect[3] + 20);
                    } else if (mapchip_.Check(16777216)) {
                        int[] rect = DrawCommand(g, "生産品の変更", 120, y, 2, true, true);
                        GameView.AddTouch(g, 2, rect[0] - 20, rect[1] - 10, rect[2] + 40, rect[3] + 20);
                    } else if (mapchip_.Check(33554432)) {
                        int[] rect = DrawCommand(g, "加工品の変更", 120, y, 2, true, true);
                        GameView.AddTouch(g, 2, rect[0] - 20, rect[1] - 10, rect[2] + 40, rect[3] + 20);
                    } else {
                        GameView.AddTouch(2);
                    }
                }
            } else if (type_ == TYPE_TECHNIQUE) {
                // Outside Japanese, the window and the footer area are 16 px taller so the wrapped
                // explanation fits.
                int[] win = DrawWindow(g, 218, 152 + (MyFormBase.Jp() ? 0 : 16), "技術情報", 8, 24, 21 + ((!MyFormBase.Jp()) ? 16 : 0), 80, 4);
                int sx = win[7] + 10;
                int sy = GetBoxHeaderY(win[4]);
                // Five rows are visible at once. The loop draws from scrollValue_ and stops early
                // at the end of list1_.
                DrawScroll(g, win, list1_.Length, 5, 0, 131072);
                sy = win[4] + 7;
                for (int i = scrollValue_; i < scrollValue_ + 5; ++i) {
                    if (i >= list1_.Length) {
                        break;
                    }
                    int techIdx = list1_[i];
                    data.TechniqueData tech = apdat_.techniqueData_[techIdx];
                    if (select_ == i) {
                        g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
                        g.FillRect(sx - 1 - (MyFormBase.Jp() ? 0 : 3), sy - 1, win[5] - sx - 5 + ((MyFormBase.Jp()) ? 0 : 3), 14);
                    }
                    GameView.AddTouch(g, 11, sx - 1, sy - 1, win[5] - 5 - sx + 1, 14,
                            131072 | i, TouchOption.Create(16));
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString(LF("10,-3,+1"), tech.name_, sx, sy);
                    int ofsX = MyFormBase.Jp() ? 0 : 20;
                    apdat_.resCom_.DrawSeb(g, sx + 34 + ofsX, sy, AppData.RESCOM_SEB_LEVEL);
                    apdat_.DrawNumImage(g, 24, java.lang.JString.ValueOf(apdat_.techniqueLevel_[techIdx]), sx + 50 + ofsX, sy);
                    // One pip per levelup_ entry, filled for each level already reached. A
                    // technique at level 2 out of 4 shows two filled and two empty.
                    for (int j = 0; j < tech.levelup_.Length; ++j) {
                        int filled = 0;
                        if (j < apdat_.techniqueLevel_[techIdx]) {
                            filled = 1;
                        }
                        apdat_.resCom_.DrawSeb(g, sx + 63 + j * 15 + ofsX, sy - 1, AppData.RESCOM_SEB_TEC, filled);
                    }
                    if (select_ == i) {
                        apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, win[5] - 5, sy + 8, apdat_.resCom_.img, -1);
                    }
                    sy += 16;
                }
                sy = GetBoxHeaderY(win[4]);
                // The header and footer describe the selected technique, so select_ must be a
                // valid index into list1_.
                int selIdx = list1_[select_];
                data.TechniqueData selTech = apdat_.techniqueData_[selIdx];

                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                // Below max level, the header shows the cost levelup_[current level]. At max level
                // it shows a centred notice instead.
                if (apdat_.techniqueLevel_[selIdx] < selTech.levelup_.Length) {
                    string costStr = java.lang.JString.ValueOf(selTech.levelup_[apdat_.techniqueLevel_[selIdx]]);
                    int numRight = sx + 50;
                    // The cost icon is placed left of the right-aligned number: 10 px per digit
                    // plus 20. A 3-digit cost puts it 50 px left of numRight.
                    apdat_.resCom_.DrawSeb(g, numRight - java.lang.StringEx.Length(costStr) * 10 - 20, sy - 3, AppData.RESCOM_SEB_ICON, 6);
                    apdat_.DrawNumImage(g, 85, costStr, numRight, sy, 0, 4);
                    g.DrawString("消費してレベルアップ", sx + 55, sy);
                } else {
                    g.DrawString("最大レベルに達しています", 120, sy, 2);
                }
                sy = GetBoxFooterY(win[6]);
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                if (MyFormBase.Jp()) {
                    g.DrawString(selTech.explain_, 120, sy, 2);
                } else {
                    TextLayout.Draw(g, selTech.explain_, 16, sy, 202, 21 + ((!MyFormBase.Jp()) ? 16 : 0), Graphics.GetColorOfRGB(60, 100, 200), 2, 2);
                }
            } else if (type_ == TYPE_BATTLE_COMMAND) {
                // Each page shows one skill from list1_, and the title shows page_+1 out of the
                // list length.
                int[] win = DrawWindow(g, 218, 120, LT("戦闘指揮 ") + (page_ + 1) + "/" + list1_.Length, 8, 24, 21, 80, 7);
                data.SkillData skill = apdat_.skillData_[list1_[page_]];
                int x = win[7] + 10;
                int y = GetBoxHeaderY(win[4]);
                g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                g.DrawString(skill.name_, 120, y, 2);
                y = win[4] + 7;
                TextLayout.Draw(g, skill.explain_, win[7] + 10, y, win[5] - win[7] - 20, 32, Graphics.GetColorOfRGB(30, 30, 30), 4, 0);
                y = GetBoxFooterY(win[6]);
                g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                g.DrawString("気力   消費", x, y);
                g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
                // The duration row appears only for skills with a positive time_, shown as time_ /
                // 20, so 100 shows "5 秒".
                if (skill.time_ > 0) {
                    g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
                    g.DrawString("持続時間", x + 60, win[6] - 16);
                    g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                    g.DrawString((skill.time_ / 20) + " 秒", win[5] - 10, win[6] - 16, 4);
                }
                // The touch area uses the rectangle DrawCommand returns, so it matches the drawn
                // command exactly.
                int[] rect = DrawCommand(g, "発動", win[5] - 20, y, 4, true, 5, true);
                GameView.AddTouch(g, 2, rect[0], rect[1], rect[2], rect[3]);
            } else {
                // Any type not handled above is drawn by _draw2.
                _draw2(g);
            }
        }
    }
}
