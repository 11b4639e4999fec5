/*
 * Prepares a sub-form for whichever kind of screen `type_` selects, then draws it at an offset
 * that depends on screen size and the form beneath it. `Init` first resets shared per-form state
 * and sets the soft labels from `configData_[type_]`. A first if/else chain then builds menu
 * entries or loads resources, and a second, independent chain fills the list fields (`list1_`,
 * `list2_`, `list3_`, `ary1_`, `buildList_`) that drawing and input read later. Several branches
 * build `list1_` only when it is null or read `list1_`, `ary1_` or `selectList_` as already
 * supplied, so for those types the caller must set these fields before `Init`. `Draw` shifts the
 * graphics origin, delegates to `_draw`, and restores the origin even if `_draw` throws.
 */
using System;
using data;
using game;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form
{
    /// <summary>
    /// サブフォーム
    /// </summary>
    public partial class SubForm : MyFormBase
    {
        /// <summary>
        /// Calls the base initialisation first, then fetches the shared singletons that every later
        /// branch reads through `apdat_`; always returns true.
        /// </summary>
        public override bool Init()
        {
            base.Init();
            // `errFunc_` is set to 0 here and to 1 in `Draw`, so it records which of the two ran
            // last.
            errFunc_ = 0;
            apdat_ = AppData.GetInstance();
            canvas_ = Canvas.GetInstance();
            formMan_ = FormManager.GetInstance();
            canvas_.DecideKeyState();
            jingle_ = -1;
            frame_ = 0;
            // Scratch vector shared by many of the branches below; each branch that uses it
            // appends ids and then converts it into an int array.
            Vector v = new Vector();
            // Columns 0 and 1 of the config row pick the left and right soft-label texts; column 2
            // is read by `Draw` as a vertical offset.
            int i1 = configData_[type_][0];
            int i2 = configData_[type_][1];
            // In the trial build every menu type gets the left label at index 19 instead of the
            // configured one.
            if (bririlin.common.cfg.Config.TRIAL_VERSION && IsMenu())
            {
                i1 = 19;
            }
            SetSoftLabel(AppData.softLabels_[i1], AppData.softLabels_[i2], null, null);
            if (type_ == TYPE_MAIN_MENU)
            {
                menus_ = null;
                AddMenu(MENU_BUILD, MENUSTATE_ENABLE);
                // The planet entry only appears once at least one chip of model 12 is placed on the
                // map.
                if (apdat_.map_.modelTable_[12].Size() > 0)
                {
                    AddMenu(MENU_PLANET, MENUSTATE_ENABLE);
                }
                AddMenu(MENU_RESIDENT, MENUSTATE_ENABLE);
                // The technique entry is shown only when its flag is set.
                if (BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], AppData.FLAG_TECHNIQUE))
                {
                    AddMenu(MENU_TECHNIQUE, MENUSTATE_ENABLE);
                }
                AddMenu(MENU_DEVELOP, MENUSTATE_ENABLE);
                AddMenu(MENU_INFO, MENUSTATE_ENABLE);
                AddMenu(MENU_SYSTEM, MENUSTATE_ENABLE);
            }
            else if (type_ == TYPE_RESIDENT_MENU)
            {
                // Resident menu: three fixed entries, all enabled.
                AddMenu(MENU_STATUS, MENUSTATE_ENABLE);
                AddMenu(MENU_LEVELUP, MENUSTATE_ENABLE);
                AddMenu(MENU_SKILL, MENUSTATE_ENABLE);
            }
            else if (type_ == TYPE_DEVELOP_MENU)
            {
                // Develop menu: item ids are split into three groups, with group 0 for research,
                // group 1 for weapons and group 2 for armor.
                Vector[] vs = new Vector[3];
                for (int i = 0; i < vs.Length; i++)
                {
                    vs[i] = new Vector();
                }
                // The loop bound is the length of `stock_`, while `itemData_` and the flag arrays
                // are indexed by the same `i`.
                for (int i = 0; i < apdat_.stock_.Length; i++)
                {
                    ItemData item = apdat_.itemData_[i];
                    data.CategoryData cdata = item.GetCategoryData();
                    // Items whose category passes `Check(1)` or has id 2 count as research only
                    // once `researchItems_` marks them; categories 3 and 4 need `makeEquips_`. The
                    // else-if chain puts an item into at most one group.
                    if (cdata.Check(1) && apdat_.researchItems_[i])
                    {
                        vs[0].AddElement(new JInteger(i));
                    }
                    else if (cdata.id_ == 2 && apdat_.researchItems_[i])
                    {
                        vs[0].AddElement(new JInteger(i));
                    }
                    else if (cdata.id_ == 3 && apdat_.makeEquips_[i])
                    {
                        vs[1].AddElement(new JInteger(i));
                    }
                    else if (cdata.id_ == 4 && apdat_.makeEquips_[i])
                    {
                        vs[2].AddElement(new JInteger(i));
                    }
                }
                // `ary1_` ends up holding three int arrays in group order, which the loop below
                // and the develop-list screen read by index.
                ary1_ = new Vector();
                for (int i = 0; i < vs.Length; i++)
                {
                    ary1_.AddElement(apdat_.IntegerVectorToIntAry(vs[i]));
                }
                // The research, weapon and armor menus map one to one onto groups 0 to 2 of ary1_.
                // A menu whose group is empty is added disabled rather than left out.
                int[] menuIds = new int[] { MENU_DEV_RESEARCH, MENU_DEV_WEAPON, MENU_DEV_ARMOR };
                for (int i = 0; i < menuIds.Length; i++)
                {
                    int enable = MENUSTATE_ENABLE;
                    if (((int[])ary1_.ElementAt(i)).Length == 0)
                    {
                        enable = MENUSTATE_DISABLE;
                    }
                    AddMenu(menuIds[i], enable);
                }
            }
            else if (type_ == TYPE_SYSTEM_MENU)/* コンビニ */
            {
                AddMenu(MENU_SAVE, MENUSTATE_ENABLE);
                AddMenu(MENU_CONFIG, MENUSTATE_ENABLE);
                AddMenu(MENU_TUTORIAL, MENUSTATE_ENABLE);
                AddMenu(MENU_RANKING, MENUSTATE_ENABLE);
                AddMenu(MENU_EXIT, MENUSTATE_ENABLE);
            }
            else if (type_ == TYPE_SORT_MENU)
            {
                AddMenu(MENU_SORT_LEVEL, MENUSTATE_ENABLE);
                AddMenu(MENU_SORT_LIFE, MENUSTATE_ENABLE);
                AddMenu(MENU_SORT_FIGHTING, MENUSTATE_ENABLE);
                AddMenu(MENU_SORT_WORKING, MENUSTATE_ENABLE);
                AddMenu(MENU_SORT_EXPLORE, MENUSTATE_ENABLE);
                AddMenu(MENU_SORT_SKILL, MENUSTATE_ENABLE);
                // The sort menu is anchored to the bottom left; with six entries and a game height
                // of 240 it gives y = 240 - (6*25 + 3) = 87.
                x_ = 0;
                y_ = view_.GetGameHeight() - (menus_.Length * 25 + 3);
                // One slot per sort entry.
                list2_ = new int[6];
            }
            else if (type_ == TYPE_INFO_MENU)/* 通信 */
            {
                AddMenu(MENU_PLANET_INFO, MENUSTATE_ENABLE);
                AddMenu(MENU_REPORT, MENUSTATE_ENABLE);
            }
            else if (type_ == TYPE_MANUAL)/* マニュアル */
            {
                // Manual page: the two branches differ in width (146 or 186), line spacing (6 or
                // 8) and, in the second only, font size 10.
                textLay_ = new TextLayout();
                if (Jp())
                {
                    textLay_.SetSize(146, 124);
                    textLay_.SetLineSpace(6);
                }
                else
                {
                    textLay_.SetSize(186, 124);
                    textLay_.SetLineSpace(8);
                    textLay_.SetFontSize(10);
                }
                textLay_.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
                // `page_` must already index `manualTexts_`; `Flush` runs after all settings so
                // the layout uses them.
                textLay_.SetText(apdat_.manualTexts_[page_]);
                textLay_.Flush();
            }
            else if (type_ == TYPE_SAVE)/* セーブ */
            {
                InitDialog("ゲームセーブ中", string.Empty);
            }
            else if (type_ == TYPE_NEWS)/* バトル確認 */
            {
            }
            else if (type_ == TYPE_CLEARPOINT)/* エンディング */
            {
                // Ending score: `longs` holds the raw quantities and `edPoints_` holds them scaled
                // by `POINT_MUL`. Slot 5 becomes the subtotal of slots 0 to 4 and slot 11 the
                // grand total.
                long[] longs = new long[12];
                edItems_ = new string[12];
                edPoints_ = new long[12];
                edEffectPoints_ = new long[12];
                longs[0] = apdat_.save_.lngs[AppData.SAVEL_MONEY];
                longs[1] = apdat_.save_.ints[AppData.SAVEI_CULTURE_POINT];
                // Slot 2 counts planets whose `state_` is 2, and slot 4 sums the `friendship_` of
                // those same planets.
                for (int i = 0; i < apdat_.planetData_.Length; i++)
                {
                    if (apdat_.planetData_[i].state_ == 2)
                    {
                        longs[2]++;
                    }
                }
                longs[3] = apdat_.GetPlanetCultivationRatio();
                for (int i = 0; i < apdat_.planetData_.Length; i++)
                {
                    if (apdat_.planetData_[i].state_ == 2)
                    {
                        longs[4] += apdat_.planetData_[i].friendship_;
                    }
                }
                // Slot 6 sums every technique level, slot 7 counts residents, and slots 8 and 9
                // count found items in two different category tests.
                for (int i = 0; i < apdat_.techniqueLevel_.Length; i++)
                {
                    longs[6] += apdat_.techniqueLevel_[i];
                }
                for (int i = 0; i < apdat_.characters_.Length; i++)
                {
                    if (apdat_.characters_[i].CheckResident())
                    {
                        longs[7]++;
                    }
                }
                for (int i = 0; i < apdat_.itemData_.Length; i++)
                {
                    if (apdat_.findItems_[i] && apdat_.itemData_[i].GetCategoryData().Check(1))
                    {
                        longs[8]++;
                    }
                }
                for (int i = 0; i < apdat_.itemData_.Length; i++)
                {
                    if (apdat_.findItems_[i] && apdat_.itemData_[i].category_ == 2)
                    {
                        longs[9]++;
                    }
                }
                longs[10] = apdat_.save_.ints[AppData.SAVEI_CUSTOMERS];
                // Slots 5 and 11 are still 0 at this point, so their products are 0 until they are
                // overwritten below.
                for (int i = 0; i < longs.Length; i++)
                {
                    edPoints_[i] = longs[i] * POINT_MUL[i];
                }
                // Integer division, so a money score of 1234 becomes 123.
                edPoints_[0] /= 10;// ボーナスを減らす
                // Slot 5's raw value and score become the same subtotal. For example, scores 100,
                // 20, 30, 40 and 10 give 200.
                longs[5] = edPoints_[5] = edPoints_[0] + edPoints_[1] + edPoints_[2] + edPoints_[3] + edPoints_[4];
                // The grand total adds slots 6 to 10 to the subtotal, so it includes slot 0 only
                // after the division by ten.
                longs[11] = edPoints_[11] = longs[5] + edPoints_[6] + edPoints_[7] + edPoints_[8] + edPoints_[9] + edPoints_[10];
                for (int i = 0; i < edPoints_.Length; i++)
                {
                    // Slot 0 is formatted as money with the "万円" unit, and slots 2 and 7 to 10 as
                    // plain digits. The rest (1, 3, 4, 5, 6, 11) get comma grouping; each result
                    // replaces the `<0>` placeholder in its label.
                    if (i == 0)
                    {
                        edItems_[i] = StringUtil.Replace(LT(POINT_STR[i]), "<0>", YEN("万円", longs[i]));
                    }
                    else if (i == 2)
                    {
                        edItems_[i] = StringUtil.Replace(LT(POINT_STR[i]), "<0>", string.Empty + longs[i]);
                    }
                    else if (i == 7)
                    {
                        edItems_[i] = StringUtil.Replace(LT(POINT_STR[i]), "<0>", string.Empty + longs[i]);
                    }
                    else if (i == 8)
                    {
                        edItems_[i] = StringUtil.Replace(LT(POINT_STR[i]), "<0>", string.Empty + longs[i]);
                    }
                    else if (i == 9)
                    {
                        edItems_[i] = StringUtil.Replace(LT(POINT_STR[i]), "<0>", string.Empty + longs[i]);
                    }
                    else if (i == 10)
                    {
                        edItems_[i] = StringUtil.Replace(LT(POINT_STR[i]), "<0>", string.Empty + longs[i]);
                    }
                    else
                    {
                        edItems_[i] = StringUtil.Replace(LT(POINT_STR[i]), "<0>", AppData.CommaSeparate(longs[i]));
                    }
                }
            }
            else if (type_ == TYPE_EVENT)
            {
                // Event screen: eight resource slots, starting at event 0.
                resEvents_ = new ResourceManager[8];
                SetEvent(0);
            }
            else if (type_ == TYPE_SAVE_MENU)
            {
                AddMenu(MENU_CONTINUE, MENUSTATE_ENABLE);
                AddMenu(MENU_NEWGAME, MENUSTATE_ENABLE);
                AddMenu(MENU_DELETE, MENUSTATE_ENABLE);
            }
            else if (type_ == TYPE_GET_ITEMS)
            {
                // Item-get screen: one resource slot, loaded from the event record store entry,
                // with one animation counter.
                resEvents_ = new ResourceManager[1];
                resEvents_[0] = new ResourceManager(null, null, null, null, null, null, null);
                resEvents_[0] = new ResourceManager("img3.inf", "seb3.inf", null, null, null, null, null);
                resEvents_[0].Load(RecordStore.ReadRecord(1, AppData.RSRES_EVENT), 3);
                eventAnim_ = new int[1];
            }
            // A second chain, independent of the one above, so a type is tested against both.
            if (type_ == TYPE_BUILD)
            {
                Vector[] vs = new Vector[3];
                for (int i = 0; i < vs.Length; i++)
                {
                    vs[i] = new Vector();
                }
                // Build catalogue: only models that have been found and pass `Check(64)` are
                // listed. They are grouped by `category_`, and a negative category is clamped into
                // group 0.
                for (int i = 0; i < apdat_.chipModels_.Length; i++)
                {
                    if (!apdat_.findChipModels_[i])
                    {
                        continue;
                    }
                    ChipModel model = apdat_.chipModels_[i];
                    if (!model.Check(64))
                    {
                        continue;
                    }
                    int key = AppData.ClampMin(model.category_, 0);
                    vs[key].AddElement(new JInteger(i));
                }
                buildList_ = new int[vs.Length][][];
                for (int i = 0; i < vs.Length; i++)
                {
                    // Group 0 gets one extra slot, so its models start at index 1 and index 0
                    // stays empty until it is filled below.
                    int plus = 0;
                    if (i == 0)
                    {
                        plus = 1;
                    }
                    buildList_[i] = new int[vs[i].Size() + plus][];
                    for (int j = 0; j < vs[i].Size(); j++)
                    {
                        int id = ((JInteger)vs[i].ElementAt(j)).IntValue();
                        // Each entry is `{have, id}`. For models passing `Check(8)`, the count
                        // already placed on the map is subtracted, clamped at 0: have 5 with 3
                        // placed gives 2, and with 7 placed gives 0.
                        int have = apdat_.haveChipModels_[id];
                        if (apdat_.chipModels_[id].Check(8))
                        {
                            have = AppData.ClampMin(have - apdat_.map_.modelTable_[id].Size(), 0);
                        }
                        buildList_[i][j + plus] = new int[] { have, id };
                    }
                }
                // The first model of group 0 moves from index 1 to index 0, and index 1 becomes a
                // one-element `{-1}` entry. Group 0 therefore keeps its first model first, with
                // the marker second.
                buildList_[0][0] = buildList_[0][1];
                buildList_[0][1] = new int[]{ -1 };
                buildCategory_ = 0;
                // The build explanation event fires only the first time this catalogue opens.
                if (!apdat_.CheckAlreadyEvent(AppData.EVENT_EXPL_BUILD))
                {
                    apdat_.ExecEvent(AppData.EVENT_EXPL_BUILD, null);
                }
            }
            else if (type_ == TYPE_BUILD_INFO)
            {
                // The build-info animation counter starts at the model's `frame_` scaled by 100,
                // and the worker animation starts at 0.
                buildFrame_ = mapchip_.GetModel().frame_ * 100;
                workerFrame_ = 0;
            }
            else if (type_ == TYPE_LAB)
            {
            }
            else if (type_ == TYPE_RESIDENTS_LIST)
            {
                // A resident list already supplied by the caller is kept; otherwise every
                // character passing `CheckResident` is listed in index order.
                if (list1_ == null)
                {
                    for (int i = 0; i < apdat_.characters_.Length; i++)
                    {
                        if (apdat_.characters_[i].CheckResident())
                        {
                            v.AddElement(new JInteger(i));
                        }
                    }
                    list1_ = apdat_.IntegerVectorToIntAry(v);
                }
                // Column ids shown for each resident row.
                list2_ = new int[] { 0, 2, 3, 4 };
            }
            else if (type_ == TYPE_RESIDENTS_LVUP)
            {
                if (list1_ == null)
                {
                    for (int i = 0; i < apdat_.characters_.Length; i++)
                    {
                        if (apdat_.characters_[i].CheckResident())
                        {
                            v.AddElement(new JInteger(i));
                        }
                    }
                    list1_ = apdat_.IntegerVectorToIntAry(v);
                }
                list2_ = new int[] { 6, 0, 2, 3, 4 };
            }
            else if (type_ == TYPE_BATTLE_COMMAND)
            {
                list1_ = apdat_.IntegerVectorToIntAry(v);
            }
            else if (type_ == TYPE_PLANET)
            {
                for (int i = 0; i < apdat_.planetData_.Length; i++)
                {
                    if (apdat_.planetData_[i].state_ == 0)
                    {
                        continue;
                    }
                    v.AddElement(new JInteger(i));
                }
                list1_ = apdat_.IntegerVectorToIntAry(v);
                list3_ = new int[apdat_.newPlanets_.Length];
                select_ = 0;
            }
            else if (type_ == TYPE_RESIDENT_INFO || type_ == TYPE_RESIDENT_LVUP)
            {
                // `id` stays -1 without a `human_`, and then no entry matches and `page_` keeps
                // its previous value.
                int id = -1;
                if (human_ != null)
                {
                    id = human_.characterIndex_;
                }
                if (list1_ == null)
                {
                    for (int i = 0; i < apdat_.characters_.Length; i++)
                    {
                        // Residency here is looked up through `Character.RESIDENT` by state,
                        // rather than through `CheckResident` as in the lists above.
                        if (!Character.RESIDENT[apdat_.characters_[i].state_])
                        {
                            continue;
                        }
                        if (i == id)
                        {
                            page_ = v.Size();
                        }
                        v.AddElement(new JInteger(i));
                    }
                    list1_ = apdat_.IntegerVectorToIntAry(v);
                }
                // Runs even when `list1_` was supplied, so `page_` becomes the position of the
                // human's character. For residents 3, 7 and 9 with human index 7, `page_` is 1.
                for (int i = 0; i < list1_.Length; i++)
                {
                    if (list1_[i] == id)
                    {
                        page_ = i;
                        break;
                    }
                }
            }
            else if (type_ == TYPE_EQUIP)
            {
                // `arg1_` equal to 4 selects the armor slot; any other value uses the weapon.
                // `list1_` must already hold the candidate ids.
                Character c = human_.GetCharacter();
                int sel = c.weapon_;
                if (arg1_ == 4)
                {
                    sel = c.armor_;
                }
                for (int i = 0; i < list1_.Length; i++)
                {
                    if (list1_[i] == sel)
                    {
                        select_ = i;
                        // Keeps the selection inside a five-row window. With select 9 and scroll
                        // 0, scroll becomes 5, so rows 5 to 9 show with the selection last; a
                        // selection above the window scrolls up to it. With no match, `select_`
                        // and the scroll are left as they were.
                        if (select_ >= scrollValue_ + 5)
                        {
                            scrollValue_ = select_ - 4;
                        }
                        if (select_ < scrollValue_)
                        {
                            scrollValue_ = select_;
                        }
                        break;
                    }
                }
            }
            else if (type_ == TYPE_TRAINING)
            {
                // Training screen: loads its resources from the training record entry.
                resTraining_ = new ResourceManager(null, null, null, null, null, null, null);
                resTraining_.Load(RecordStore.ReadRecord(1, AppData.RSRES_TRAINING), 3);
            }
            else if (type_ == TYPE_INVENTORY)
            {
                Vector[] vs = new Vector[2];
                for (int i = 0; i < vs.Length; i++)
                {
                    vs[i] = new Vector();
                }
                // Inventory: found items of category 3 go into group 0 of `ary1_`, and those of
                // category 4 into group 1.
                for (int i = 0; i < apdat_.stock_.Length; i++)
                {
                    if (!apdat_.findItems_[i])
                    {
                        continue;
                    }
                    ItemData item = apdat_.itemData_[i];
                    data.CategoryData cdata = item.GetCategoryData();
                    if (cdata.id_ == 3)
                    {
                        vs[0].AddElement(new JInteger(i));
                    }
                    else if (cdata.id_ == 4)
                    {
                        vs[1].AddElement(new JInteger(i));
                    }
                }
                ary1_ = new Vector();
                for (int i = 0; i < vs.Length; i++)
                {
                    ary1_.AddElement(apdat_.IntegerVectorToIntAry(vs[i]));
                }
            }
            else if (type_ == TYPE_CANVASS_RESIDENT)
            {
                // Canvassing shows just the one character in `chara_`.
                list1_ = new int[] { chara_.id_ };
            }
            else if (type_ == TYPE_ALREADY_CANVASS)
            {
                list2_ = new int[] { 1, 0, 2, 3, 4 };
            }
            else if (type_ == TYPE_YET_CANVASS)
            {
                list2_ = new int[] { 1, 0, 2, 3, 4 };
            }
            else if (type_ == TYPE_PLANT_CHANGE)
            {
                // Plant change: the chip flags are tested in order and the first match decides the
                // candidate list. When the current plant item appears in the list, `select_` is
                // set to its position (the vector size just before it is added).
                int now = mapchip_.GetPlantItem();
                if (mapchip_.Check(262144))
                {
                    // A leading -1 entry sits at position 0, so `select_` stays 0 only when the
                    // current item is not listed.
                    v.AddElement(new JInteger(-1));
                    for (int i = 0; i < apdat_.findItems_.Length; i++)
                    {
                        if (!apdat_.findItems_[i])
                        {
                            continue;
                        }
                        data.CategoryData cdata = apdat_.itemData_[i].GetCategoryData();
                        if (!cdata.Check(1))
                        {
                            continue;
                        }
                        if (now == i)
                        {
                            select_ = v.Size();
                        }
                        v.AddElement(new JInteger(i));
                    }
                }
                else if (mapchip_.Check(128))
                {
                    ChipModel model = mapchip_.GetModel();
                    // With this flag the list holds just the model's first data value, with no -1
                    // entry.
                    v.AddElement(new JInteger(model.data_[0]));
                }
                else if (mapchip_.Check(16777216))
                {
                    // The underlying model comes from the first value of the top `underStack_`
                    // entry. Failing that, it comes from the model's `destructAfter_`; if neither
                    // applies, model 0 is used. The list holds that model's found `mining_` items.
                    int under = 0;
                    if (mapchip_.underStack_.Size() > 0)
                    {
                        under = ((short[])mapchip_.underStack_.LastElement())[0];
                    }
                    else if (mapchip_.GetModel().destructAfter_ != -1)
                    {
                        under = mapchip_.GetModel().destructAfter_;
                    }
                    v.AddElement(new JInteger(-1));
                    ChipModel model = apdat_.chipModels_[under];
                    for (int i = 0; i < model.mining_.Length; i++)
                    {
                        int id = model.mining_[i];
                        if (!apdat_.findItems_[id])
                        {
                            continue;
                        }
                        if (now == id)
                        {
                            select_ = v.Size();
                        }
                        v.AddElement(new JInteger(id));
                    }
                    list1_ = apdat_.IntegerVectorToIntAry(v);
                }
                else if (mapchip_.Check(33554432))
                {
                    // Only found items whose category id is 1 and that have at least one material
                    // are offered.
                    v.AddElement(new JInteger(-1));
                    for (int i = 0; i < apdat_.findItems_.Length; i++)
                    {
                        if (!apdat_.findItems_[i])
                        {
                            continue;
                        }
                        ItemData item = apdat_.itemData_[i];
                        data.CategoryData cdata = item.GetCategoryData();
                        if (cdata.id_ != 1)
                        {
                            continue;
                        }
                        if (item.materials_.Length == 0)
                        {
                            continue;
                        }
                        if (now == i)
                        {
                            select_ = v.Size();
                        }
                        v.AddElement(new JInteger(i));
                    }
                }
                // Every plant-change path ends here, so a chip matching none of the flags gets an
                // empty list.
                list1_ = apdat_.IntegerVectorToIntAry(v);
            }
            else if (type_ == TYPE_TECHNIQUE)
            {
                // Only techniques with a nonzero level are listed, in index order.
                for (int i = 0; i < apdat_.techniqueLevel_.Length; i++)
                {
                    if (apdat_.techniqueLevel_[i] == 0)
                    {
                        continue;
                    }
                    v.AddElement(new JInteger(i));
                }
                list1_ = apdat_.IntegerVectorToIntAry(v);
            }
            else if (type_ == TYPE_EXPLORE_GROUP)
            {
                // The explore target is picked from `planet_`, then `mapchip_`, then `block_`.
                // Each later non-null one overrides the earlier, and so do its member array and
                // its `explore_`.
                int[] members = null;
                if (planet_ != null)
                {
                    explore_ = apdat_.SearchExploreData(ExploreData.TYPE_PLANET, planet_.id_);
                    members = apdat_.explorePlanetMember_;
                }
                if (mapchip_ != null)
                {
                    explore_ = apdat_.SearchExploreData(ExploreData.TYPE_MAPCHIP, mapchip_.GetModelId());
                    members = apdat_.exploreMapChipMember_;
                }
                if (block_ != null)
                {
                    explore_ = apdat_.SearchExploreData(ExploreData.TYPE_BLOCK, block_[0], block_[1]);
                    members = apdat_.exploreBlockMember_;
                }
                // Entries are a leading -1, then child explorations with a research set, never
                // executed and already found, then -2 when exploration is partly done.
                v.AddElement(new JInteger(-1));
                for (int i = 0; i < explore_.children_.Size(); i++)
                {
                    ExploreData data1 = (ExploreData)explore_.children_.ElementAt(i);
                    if (data1.research_ == -1)
                    {
                        continue;
                    }
                    if (data1.executeCount_ > 0)
                    {
                        continue;
                    }
                    if (!data1.find_)
                    {
                        continue;
                    }
                    v.AddElement(new JInteger(data1.id_));
                }
                // -2 is added only strictly between 0 and the maximum; for a maximum of 10 that
                // means progress 1 to 9.
                if (explore_.exploreProgress_ > 0 && explore_.exploreProgress_ < explore_.GetExploreMax())
                {
                    v.AddElement(new JInteger(-2));
                }
                list1_ = apdat_.IntegerVectorToIntAry(v);
                // Starts on the last entry of the list.
                value1_ = list1_.Length - 1;
                list2_ = new int[0];
                v = new Vector();
                // Collects the indices of nonzero member slots, stopping at `GetHumanNum()`. For
                // members {0,1,1,1} and a limit of 2, the result is {1,2}.
                for (int i = 0; i < members.Length; i++)
                {
                    if (members[i] == 0)
                    {
                        continue;
                    }
                    if (v.Size() >= explore_.GetHumanNum())
                    {
                        break;
                    }
                    v.AddElement(new JInteger(i));
                }
                list2_ = apdat_.IntegerVectorToIntAry(v);
            }
            else if (type_ == TYPE_EXPLORE_MEMBER)
            {
                list2_ = new int[] { 5, 0, 2, 3, 4 };
                // Bubble sort by explore power, highest first, swapping `selectList_` in step so
                // each selection flag stays with its character. Powers 3, 8, 5 become 8, 5, 3.
                // `selectList_` must be at least as long as `list1_`.
                for (int i = 0; i < list1_.Length - 1; i++)
                {
                    for (int j = list1_.Length - 1; j > i; j--)
                    {
                        if (apdat_.characters_[list1_[j]].GetExplorePower() > apdat_.characters_[list1_[j - 1]].GetExplorePower())
                        {
                            int a = list1_[j];
                            list1_[j] = list1_[j - 1];
                            list1_[j - 1] = a;
                            bool b = selectList_[j];
                            selectList_[j] = selectList_[j - 1];
                            selectList_[j - 1] = b;
                        }
                    }
                }
            }
            else if (type_ == TYPE_BATTLE_COMMAND)
            {
                list1_ = apdat_.IntegerVectorToIntAry(v);
            }
            else if (type_ == TYPE_SKILL)
            {
                // Marks each skill held by a character whose state is 2, 3 or 4, skipping -1. The
                // list is built only when `chara_` is null and is otherwise empty; it comes out in
                // skill-id order without duplicates.
                bool[] chk = new bool[apdat_.skillData_.Length];
                if (chara_ == null)
                {
                    for (int i = 0; i < apdat_.characters_.Length; i++)
                    {
                        Character c = apdat_.characters_[i];
                        int state = c.state_;
                        if (state == 2 || state == 3 || state == 4)
                        {
                            int skill = c.GetSkill();
                            if (skill != -1)
                            {
                                chk[skill] = true;
                            }
                        }
                    }
                }
                for (int i = 0; i < chk.Length; i++)
                {
                    if (chk[i])
                    {
                        v.AddElement(new JInteger(i));
                    }
                }
                list1_ = apdat_.IntegerVectorToIntAry(v);
            }
            else if (type_ == TYPE_DEVELOP_LIST)
            {
                // Sized from the groups in `ary1_`, which must already be set for this type, since
                // this branch does not build it.
                list1_ = new int[ary1_.Size()];
                list2_ = new int[ary1_.Size()];
                list3_ = new int[apdat_.newDevelops_.Length];
            }
            else if (type_ == TYPE_NEW_RESIDENT || type_ == TYPE_NEW_BUILD || type_ == TYPE_NEW_PLANET)
            {
                // These event screens share the setup: eight resource slots and a single event id
                // 2, started at index 0.
                resEvents_ = new ResourceManager[8];
                eventIds_ = new int[] { 2 };
                SetEvent(0);
            }
            else if (type_ == TYPE_PAY)
            {
                resEvents_ = new ResourceManager[8];
                eventIds_ = new int[] { 2 };
                SetEvent(0);
            }
            else if (type_ == TYPE_SKILL_CHANGE)
            {
                // Offers items of category 5 that are in stock.
                for (int i = 0; i < apdat_.itemData_.Length; i++)
                {
                    if (apdat_.itemData_[i].category_ == 5 && apdat_.stock_[i] > 0)
                    {
                        v.AddElement(new JInteger(i));
                    }
                }
                list1_ = apdat_.IntegerVectorToIntAry(v);
            }
            else if (type_ == TYPE_UPKEEP)
            {
                // Counts placed map chips per model for models that exist, are on the map and have
                // nonzero upkeep. All models passing `Check(32768)` are pooled into slot 7.
                int[] upkeeps = new int[apdat_.chipModels_.Length];
                for (int i = 0; i < apdat_.chipModels_.Length; i++)
                {
                    if (apdat_.chipModels_[i] == null || apdat_.map_.modelTable_[i].Size() == 0 || apdat_.chipModels_[i].upkeep_ == 0)
                    {
                        continue;
                    }
                    if (apdat_.chipModels_[i].Check(32768))
                    {
                        upkeeps[7] += apdat_.map_.modelTable_[i].Size();
                    }
                    else
                    {
                        upkeeps[i] += apdat_.map_.modelTable_[i].Size();
                    }
                }
                ary1_ = new Vector();
                for (int i = 0; i < upkeeps.Length; i++)
                {
                    if (upkeeps[i] == 0)
                    {
                        continue;
                    }
                    // `value1_` adds up chip counts and `value2_` adds up upkeep costs. Each row
                    // is `{model, count, cost}`, and the cost is priced at the upkeep of the
                    // slot's own model, so slot 7 uses model 7's upkeep for the pooled count.
                    value1_ += upkeeps[i];
                    value2_ += apdat_.chipModels_[i].upkeep_ * upkeeps[i];
                    ary1_.AddElement(new int[] { i, upkeeps[i], apdat_.chipModels_[i].upkeep_ * upkeeps[i] });
                }
                // Bubble sort of the rows by the model's `sort_`, ascending. Rows with `sort_` 4,
                // 1, 3 end as 1, 3, 4, and equal values keep their order.
                for (int i = 0; i < ary1_.Size() - 1; i++)
                {
                    for (int j = ary1_.Size() - 1; j > i; j--)
                    {
                        int[] b = (int[])ary1_.ElementAt(j - 1);
                        int[] a = (int[])ary1_.ElementAt(j);
                        if (apdat_.chipModels_[b[0]].sort_ > apdat_.chipModels_[a[0]].sort_)
                        {
                            ary1_.SetElementAt(a, j - 1);
                            ary1_.SetElementAt(b, j);
                        }
                    }
                }
            }
            return true;
        }

        public override void Draw(Graphics g)
        {
            errFunc_ = 1;
            int x = x_;
            int y = y_;
            // Column 2 of the config row shifts the form down only while the game form is the
            // bottom form.
            if (formMan_.GetForm(0) == apdat_.frmGame_)
            {
                y += configData_[type_][2];
            }
            // On screens larger than 240 in either dimension, game-form menus (other than the sort
            // menu) stay where they are. Over the title on a tall screen the form moves down 40;
            // otherwise a 240-square area is centred, so 480 by 320 adds 120 to x and 40 to y.
            if (view_.GetGameWidth() > 240 || view_.GetGameHeight() > 240)
            {
                int id = formMan_.GetForm(0).GetId();
                if (id == AppData.FORMID_GAME && IsMenu() && type_ != TYPE_SORT_MENU)
                {
                }
                else if (id == AppData.FORMID_TITLE && view_.GetGameHeight() > 240)
                {
                    y += 40;
                }
                else
                {
                    x += (view_.GetGameWidth() - 240) / 2;
                    y += (view_.GetGameHeight() - 240) / 2;
                }
            }
            // On a platform whose name does not contain "Android 3", in side mode with offset 3,
            // the offset is undone by moving up 3.
            bool android3 = IApplication.GetProperty("Platform").IndexOf("Android 3") != -1;
            bool side = IApplication.GetCurrentApp().IsSide();
            if (!android3 && side && configData_[type_][2] == 3)
            {
                y -= 3;
            }
            FormBase fm = formMan_.GetTopForm();
            // The origin is translated so `_draw` can use coordinates relative to the form.
            g.SetOrigin(x, y);
            try
            {
                _draw(g);
            }
            finally
            {
                // The finally block restores the origin even if `_draw` throws, so later drawing
                // is not left offset.
                g.SetOrigin(0, 0);
                // Within 500 ms of `touchInvalidTime_` being set, the touch components are cleared
                // on every frame.
                if (touchInvalidTime_ != 0 && JSystem.CurrentTimeMillis() - touchInvalidTime_ < 500)
                {
                    GameView.GetInstance().ClearTouchComponent();
                }
            }
        }
    }
}
