/*
 * Runs game scripts stored as arrays of integer rows and checks condition rows against the same
 * save data. In a script row, the first number picks an action that changes money, items,
 * characters, planets, flags or the dispatch team, and many actions push forms onto the form
 * manager. A delay row records the script's numeric id from GetDelayId and the index of the next
 * row, then stops; GetDelayScript later maps that id back to the same array so ExecuteScript can
 * resume from that row. The other members queue, advance and draw short-lived effects kept as int
 * arrays in effect_, write and read humans, scripts and stock on streams, and play sounds.
 */
using System;

namespace main
{
	public partial class AppData
	{
		/// <summary>
		/// Runs rows from index line to the end and returns the last form a row produced, or null
		/// if none did or the script is null. Starting at line lets a delayed event resume partway
		/// through a script.
		/// </summary>
		public form.SubForm ExecuteScript(int[][] script, bool popup, data.PlanetData friend, string arg, int line)
		{
		if(script == null)
		{
			return null;
		}

		//隊長
		game.DispatchTeam dispatchTeam = null;
		// The first dispatch team is the only one script rows act on. Kinds 26 to 30, 33 and 34
		// read it without a null check, so scripts using them need a team present.
		if(dispatchTeam_ != null && dispatchTeam_.Size() > 0)
		{
			dispatchTeam = (game.DispatchTeam)dispatchTeam_.FirstElement();
		}

		form.SubForm lastForm = null;
		for(int i=line; i<script.Length; i++)
		{
			int[] command = script[i];
			// Entry 0 picks the action and the entries after it are that action's arguments.
			int kind = command[0];

			switch(kind)
			{
				// The sign picks both the report direction and add versus subtract. For example,
				// {0, -500} records 500 as outgoing and calls SubMoney(500). The report category
				// depends on whether the script runs as part of exploration.
				case 0:
					//money
					if(scriptArgIsExplore_ == 1)
					{
						if(command[1] < 0)
						{
							AddReport(REPORTTYPE_OUT, REPORT_EXPLORE, -command[1]);
						}
						else
						{
							AddReport(REPORTTYPE_IN, REPORT_EXPLORE, command[1]);
						}
					}
					else
					{
						if(command[1] < 0)
						{
							AddReport(REPORTTYPE_OUT, REPORT_ETC, -command[1]);
						}
						else
						{
							AddReport(REPORTTYPE_IN, REPORT_ETC, command[1]);
						}
					}
					if(command[1] < 0)
					{
						SubMoney(-command[1]);
					}
					else
					{
						AddMoney(command[1]);
					}
					break;

				case 1:
					// Runs another event by id and passes the same arg through.
					lastForm = ExecEvent(command[1], arg);
					break;

				case 2:
					//talk
					lastForm = form.SubForm.MakeTalkForm(command[1], arg);
					Push(lastForm);
					break;

				case 3:
					//news
					Push(form.SubForm.MakeDialog("アストロ通信最新号\nが発行されました"));
					lastForm = form.SubForm.MakeNews(command[1], arg);
					Push(lastForm);
					break;

				case 4:
					//event
					lastForm = form.SubForm.MakeEvent(eventMsgs_[command[1]], arg);
					Push(lastForm);
					break;

				case 5:
					//delay event
					game.DelayEvent de = new game.DelayEvent(GetDelayId(script), i + 1, command[1], -1, arg);
					if(2 < command.Length)
					{
						de.hour_ = command[2];
					}

					delayEvents_.AddElement(de);

					return lastForm;
					//中断
				case 6:
					//item get
					SetFindItem(command[1], true);
					data.ItemData item = itemData_[command[1]];
					if(item.category_ == 3 ||
					   item.category_ == 4)
					{
						SetMakeEquip(command[1], popup);
						newDevelops_[command[1]] = true;
					}
					break;

				case 7:
					//research
					SetResearchItem(command[1], true);
					newDevelops_[command[1]] = true;
					break;

				case 8:
					//add stock
					stock_[command[1]] += command[2];
					SetFindItem(command[1], false);
					break;

				case 10:
					//getChip
					findChipModels_[command[1]] = true;
					haveChipModels_[command[1]]++;
					break;

				// Kinds 12, 19 and 35 do nothing here, and execution moves on to the next row.
				case 12:
					//wait2
					break;

				case 13:
					//wait
					Push(form.SubForm.MakeWait(command[1]));
					break;

				case 14:
					//setAeroState
					if(planetData_[command[1]].state_ == 0)
					{
						newPlanets_[command[1]] = true;
					}

					if(planetData_[command[1]].state_ == 0 &&
					   map_.modelTable_[CHIP_BASE].Size() > 0)
					{
						lastForm = new form.SubForm(form.SubForm.TYPE_NEW_PLANET);
						lastForm.planet_ = planetData_[command[1]];
						Push(lastForm);
					}

					planetData_[command[1]].state_ = command[2];
					// A planet with a rescue position spawns a tourist 10 pixels above that cell's
					// centre. The tourist waits, moves vertically and then removes itself.
					if(planetData_[command[1]].rescueX_ != -1)
					{
						data.PlanetData planet = planetData_[command[1]];
						int[] pos = GetCellCenter(planet.rescueX_, planet.rescueY_);

						game.Human man = new game.Human(HUMAN_TYPE.TOURIST, planet.vehicle_);
						man.ChangeState(1);
						man.x_ = pos[0];
						man.y_ = pos[1] - 10;
						man.h_ = 0f;
						man.AddCommandWait(10);
						man.AddCommandAscendDescent(100, 3);
						man.AddCommandRemove();
						humans_.AddElement(man);
					}
					// Setting state 2 zeroes the tourist wait, so the tourist cycle restarts.
					if(command[2] == 2)
					{
						//update tourist cycle by reset.
						planetData_[command[1]].touristWait_ = 0;
					}


					break;

				case 15:
					//addChara
					data.Character chara = characters_[command[1]];
					game.Human human = SearchHuman(command[1]);

					// During an explore event with a team, the character joins the team. If the
					// character has no human yet, one is created at the leader's position.
					if(scriptArgExploreEvent_ != -1 && dispatchTeam != null)
					{
						//add team
						dispatchTeam.member_.AddElement(new java.lang.JInteger(chara.id_));
						game.Human leader = SearchHuman(dispatchTeam.leader_);
						if(human == null)
						{
							// change to human
							human = new game.Human(3, command[1]);
							human.x_ = leader.x_;
							human.y_ = leader.y_;
							humans_.AddElement(human);
						}

						chara.ChangeState(4);
						human.ChangeState(13);
					}
					else
					{
						chara.ChangeState(3);
						if(human == null)
						{
							// Placement falls back in this order: the settle position, then the
							// explicit column and row in command[2] and command[3] when the row
							// has at least four entries, then the first base chip, then the first
							// found map cell.
							int xi = settleX_;
							int yi = settleY_;
							if(3 < command.Length)
							{
								xi = command[2];
								yi = command[3];
							}

							// add character
							if(xi == -1)
							{
								if(map_.modelTable_[CHIP_BASE].Size() > 0)
								{
									game.MapChip mc =
										(game.MapChip)map_.modelTable_[CHIP_BASE].FirstElement();
									xi = mc.xi_;
									yi = mc.yi_;
								}
								else
								{
									// The break only leaves the row loop. The xi == -1 test in the
									// column loop's condition is what ends the outer scan once a
									// cell is found.
									for(int col = 0; col < map_.GetWidthNum() && xi == -1; col++)
									for(int row = 0; row < map_.GetHeightNum(); row++)
									{
										if(!map_.findMapChips_[row][col])
										{
											continue;
										}
										xi = col;
										yi = row;
										break;
									}
								}
							}

							human = new game.Human(3, command[1]);
							// The +20 and +10 offsets are added to the isometric position of the
							// chosen cell.
							human.x_ = GetIsometricX(xi, yi) + 20;
							human.y_ = GetIsometricY(xi, yi) + 10;
							humans_.AddElement(human);
						}

						human.ChangeState(1);
						human.Campout();

						human.fukidashiNo_ = FUKIDASHI.YOISYO;
						human.fukidashiNo_ = FUKIDASHI.AKIYA;
					}

					// Both branches end by pushing the new-resident form for this character.
					lastForm = new form.SubForm(form.SubForm.TYPE_NEW_RESIDENT);
					lastForm.chara_ = chara;
					Push(lastForm);
					break;

				case 16:
					//add techniqueLevel
					save_.ints[SAVEI_FLAG] |= FLAG_TECHNIQUE;
					techniqueLevel_[command[1]] = command[2];
					ExecEvent(EVENT_TEC_GET,
					          techniqueData_[command[1]].name_ + "\t" + command[2]);

					if(!CheckAlreadyEvent(EVENT_FIRST_TECHNIQUE))
					{
						ExecEvent(EVENT_FIRST_TECHNIQUE, null);
					}
					break;

				case 17:
					//add chipModel
					if(!findChipModels_[command[1]])
					{
						newChipModels_[command[1]] = true;
					}
					findChipModels_[command[1]] = true;
					haveChipModels_[command[1]]++;

					// Only chip models that pass Check(2048) can trigger the first statue or first
					// stall event.
					if(chipModels_[command[1]].Check(2048))
					{
						// The first statue and first stall events are mutually exclusive. Whichever
						// fires first blocks the other.
						if(!CheckAlreadyEvent(EVENT_FIRST_JIZOU) && !CheckAlreadyEvent(EVENT_FIRST_YATAI))
						{
							//地蔵：
							if(command[1] == CHIP_JIZOU)
							{
								ExecEvent(EVENT_FIRST_JIZOU, null);
							}
							//たからもち：
							else if(command[1] == CHIP_YATAI)
							{
								ExecEvent(EVENT_FIRST_YATAI, null);
							}
						}
					}

					// The new-build form is shown unless the row has a third entry other than 1.
					// For example, {17, id, 0} adds the model silently.
					if(command.Length <= 2 || command[2] == 1)
					{
						lastForm = new form.SubForm(form.SubForm.TYPE_NEW_BUILD);
						lastForm.chipModel_ = chipModels_[command[1]];
						Push(lastForm);
					}
					break;

				case 18:
					//add culture/addPopular
					if(command[1] < 0)
					{
						SubCulture(-command[1]);
					}
					else
					{
						AddCulture(command[1]);
					}
					break;

				case 19:
					//chip_full_wait
					break;

				case 20:
					//goto_battle
					frmGame_.AddCommandBattle(command[1], scriptArgExploreEvent_);
					canvas_.ClearKeyBuffer();
					break;

				case 21:
					//set_setting
					save_.ints[SAVEI_FLAG] |= command[1];
					if(bririlin.unity.util.BitUtil.Check(command[1], FLAG_BLOCK_EXPLORE))
					{
						map_.UpdateFindBlock();
						save_.ints[SAVEI_MAIN_BGM_GRADE] = 1;
					}
					break;

				case 22:
					//unset_setting
					save_.ints[SAVEI_FLAG] = bririlin.unity.util.BitUtil.Off(save_.ints[SAVEI_FLAG], command[1]);
					break;

				case 23:
					//SET_FIND_BLOCK
					map_.blockInfo_[command[2]][command[1]] = command[3];
					map_.UpdateFindBlock();
					map_.UpdateViewRange();
					map_.MakeBBViewList();
					frmGame_.ResetOffscreen();
					break;

				case 24:
					//add_rocketweight
					save_.ints[SAVEI_ROCKET_RANGE] += command[1];
					int updatedPlanet = 0;
					for(int j = 0; j < planetData_.Length; j++)
					{
						if(planetData_[j].distance_ == save_.ints[SAVEI_ROCKET_RANGE] &&
						   planetData_[j].state_ == 0)
						{
							planetData_[j].state_ = 1;
							updatedPlanet++;
						}
					}
					ExecEvent(EVENT_ROCKET_RANGE_UP, java.lang.JString.ValueOf(updatedPlanet));
					break;

				case 25:
					//add_exploreweight
					save_.ints[SAVEI_ROCKET_CAPACITY] += command[1];
					ExecEvent(EVENT_ROCKET_CAPACITY_UP, java.lang.JString.ValueOf(save_.ints[SAVEI_ROCKET_CAPACITY]));
					break;

				case 26:
					//set_speed
					if(command[1] > 0)
					{
						// A positive argument sets the team's explore speed ratio to 200, and zero
						// or less sets it to 50.
						dispatchTeam.exploreSpeedRatio_ = 200;
						ExecEvent(EVENT_EXPLORE_SPEED_UP, null);
					}
					else
					{
						dispatchTeam.exploreSpeedRatio_ = 50;
						ExecEvent(EVENT_EXPLORE_SPEED_DOWN, null);
					}
					break;

				case 27:
					//set_max_hp
					for(int j = 0; j < dispatchTeam.member_.Size(); j++)
					{
						data.Character c = characters_[((java.lang.JInteger)dispatchTeam.member_.ElementAt(j)).IntValue()];
						c.hp_ += command[1];
					}
					ExecEvent(EVENT_LIFE_UP, java.lang.JString.ValueOf(command[1]));
					break;

				case 28:
					//set_fighting_power
					for(int j = 0; j < dispatchTeam.member_.Size(); j++)
					{
						data.Character c = characters_[((java.lang.JInteger)dispatchTeam.member_.ElementAt(j)).IntValue()];
						c.fightingPower_ += command[1];
					}
					ExecEvent(EVENT_FIGHTING_UP, java.lang.JString.ValueOf(command[1]));
					break;

				case 29:
					//set_working_power
					for(int j = 0; j < dispatchTeam.member_.Size(); j++)
					{
						data.Character c = characters_[((java.lang.JInteger)dispatchTeam.member_.ElementAt(j)).IntValue()];
						c.workingPower_ += command[1];
					}
					ExecEvent(EVENT_WORKING_UP, java.lang.JString.ValueOf(command[1]));
					break;

				case 30:
					//set_explore_power
					for(int j = 0; j < dispatchTeam.member_.Size(); j++)
					{
						data.Character c = characters_[((java.lang.JInteger)dispatchTeam.member_.ElementAt(j)).IntValue()];
						c.explorePower_ += command[1];
					}
					ExecEvent(EVENT_EXPLORE_UP, java.lang.JString.ValueOf(command[1]));
					break;

				case 31:
					//set_planet_level
					save_.ints[SAVEI_PLANET_LEVEL]++;
					ExecEvent(EVENT_PLANET_LEVELUP, java.lang.JString.ValueOf(save_.ints[SAVEI_PLANET_LEVEL]));
					break;

				case 32:
					//getGift
					lastForm = new form.SubForm(46);
					if(command[1] == 0)
					{
						// chip model
						if(!findChipModels_[command[2]])
						{
							newChipModels_[command[2]] = true;
						}
						findChipModels_[command[2]] = true;
						haveChipModels_[command[2]]++;
						lastForm.chipModel_ = chipModels_[command[2]];
					}
					else if(command[1] == 1) // item
					{
						findItems_[command[2]] = true;
						stock_[command[2]]++;
						lastForm.item_ = itemData_[command[2]];

						data.ItemData di2 = itemData_[command[2]];
						if(di2.id_ == 65)
						{
							// Items 65 and 66 set system-save entries and save at once. A save
							// failure is ignored so the script keeps running.
							sysSave_.ints[13] = 1;
							try
							{
								SaveSystem();
							}
							catch(System.Exception)
							{
							}
						}
						else if(di2.id_ == 66)
						{
							sysSave_.ints[12] = 1;
							try
							{
								SaveSystem();
							}
							catch(System.Exception)
							{
							}
						}
					}
					Push(lastForm);

					//地蔵：
					if(!CheckAlreadyEvent(EVENT_FIRST_JIZOU) && !CheckAlreadyEvent(184) && command[1] == 0 &&
					   command[2] == 138)
					{
						ExecEvent(EVENT_FIRST_JIZOU, null);
					}
					break;

				case 33:
					//add_money_damage {damage, message}
					int money = command[1] + (int)(command[1] / 5f * (command[1] / 5f) * dispatchTeam.GetFightingPower() / 100 * (100 + Random(10)) / 100);
					money = (money / 10) * 10;
					if(money <= 0)
					{
						money = 10;
					}

					lastForm = form.SubForm.MakeTalkForm(command[2], arg + "\t" + CommaSeparate(money));
					Push(lastForm);

					AddMoney(money);
					break;

				case 34:
					//add_culture_damage {damage, message}
					int culture = command[1] + (int)(command[1] * 0.8f * (command[1] * 0.8f) * dispatchTeam.GetFightingPower() / 100 * (100 + Random(10)) / 100);
					lastForm = form.SubForm.MakeTalkForm(command[2], arg + "\t" + culture);
					Push(lastForm);

					AddCulture(culture);
					break;

				case 35:
					break;
			}
		}
		return lastForm;
		}

		/// <summary>
		/// Passes only if every term passes, and stops at the first failure. An empty array passes.
		/// </summary>
		public bool CheckTermScript(int[][] terms)
		{
			bool passed = true;
			for(int i = 0; i < terms.Length; i++)
			{
				passed = CheckTermScript(terms[i]);
				if(!passed)
				{
					break;
				}
			}

			return passed;
		}

		/// <summary>
		/// Term layout: val[0] == 1 negates the result, and val[1] is the kind. Kinds that need an
		/// id read it at index 2 and advance pos. Any remaining entries are an inclusive minimum
		/// and optional maximum for checkNum. For example, {0, 15, 10, 20} passes when the
		/// population is between 10 and 20, and {1, 6, 5} passes when item 5 has not been found.
		/// </summary>
		public bool CheckTermScript(int[] terms)
		{
			long checkNum = 0;

			int[] val = terms;
			int kind = val[1];
			int pos = 2; //term内での位置

			bool passed = true;
			switch(kind)
			{
				case 0: // level
					// Kind 0 compares against the saved money.
					checkNum = save_.lngs[SAVEL_MONEY];
					break;

				case 1: // event
					passed = CheckAlreadyEvent(val[pos++]);
					break;

				case 2: // day
					// Day, month and year are compared as the stored value plus one.
					checkNum = save_.ints[0] + 1;
					break;

				case 3: // month
					checkNum = save_.ints[1] + 1;
					break;

				case 4: // year
					checkNum = save_.ints[2] + 1;
					break;

				case 5: // hour
					// The stored time is divided into whole hours and one is added, so times from
					// 0 to 3599 count as hour 1.
					checkNum = save_.ints[SAVEI_TIME] / 3600 + 1;
					break;

				case 6: // item
					passed = findItems_[val[pos++]];
					break;

				case 7:
					break;

				case 8: // all items
					for(int i = 0; i < findItems_.Length; i++)
					{
						if(findItems_[i])
						{
							checkNum++;
						}
					}
					break;

				case 10: // blueprint
					passed = findChipModels_[val[pos++]];
					break;

				case 11: // place
					checkNum = map_.modelTable_[val[pos++]].Size();
					break;

				case 12: // all blueprints
					for(int i = 0; i < findChipModels_.Length; i++)
					{
						if(findChipModels_[i])
						{
							checkNum++;
						}
					}
					break;

				case 15: // population
					checkNum = GetPopulation();
					break;

				case 16:
					// Kind 16 never passes before negation, so {1, 16} always passes.
					passed = false;
					break;

				case 17: // technique
					checkNum = techniqueLevel_[val[pos++]];
					break;

				case 18:
					break;

				case 19:
					break;

				case 22: // visitors
					checkNum = chipVisitorsTotal_[val[pos++]];
					break;

				case 23:
					checkNum = save_.ints[SAVEI_CULTURE_POINT];
					break;

				case 24: // rocket range
					checkNum = save_.ints[SAVEI_ROCKET_RANGE];
					break;

				case 25:
					break;
			}

			// The range test runs after a boolean kind too, against checkNum 0 in that case. For
			// example, {0, 1, 7, 0} needs event 7 done and then passes 0 <= 0. Kinds not listed
			// leave checkNum at 0.
			if(passed && pos < val.Length)
			{
				passed = val[pos] <= checkNum && (val.Length <= pos + 1 || checkNum <= val[pos + 1]);
			}

			if(val[0] == 1)
			{
				passed = !passed;
			}

			return passed;
		}

		/// <summary>
		/// Counts humans of types 2 and 3. Characters created by ExecuteScript use type 3.
		/// </summary>
		public int GetPopulation()
		{
			int pop = 0;
			for(int i = 0; i < humans_.Size(); i++)
			{
				game.Human hm = (game.Human)humans_.ElementAt(i);

				if(hm.type_ == 3 ||
				   hm.type_ == 2)
				{
					pop++;
				}
			}
			return pop;
		}

		/// <summary>
		/// Matches by reference, so only the exact array objects held in the data tables are found.
		/// Each table gets its own band: events start at 0, the four explore scripts at 1000 to
		/// 4000, planet rescue at 5000 and item scripts at 6000. The first match in this order
		/// wins, and -1 means the array was not found.
		/// </summary>
		public int GetDelayId(int[][] script)
		{
			for(int i = 0; i < eventData_.Length; i++)
			{
				if(eventData_[i] != null && script == eventData_[i].execsScript_)
				{
					return 0 + i;
				}
			}
			for(int i = 0; i < exploreData_.Length; i++)
			{
				if(exploreData_[i] == null) continue;

				if(script == exploreData_[i].battleWinScript_)
				{
					return 1000 + i;
				}
				else if(script == exploreData_[i].successScript_)
				{
					return 2000 + i;
				}
				else if(script == exploreData_[i].failExecScript_)
				{
					return 3000 + i;
				}
				else if(script == exploreData_[i].returnScript_)
				{
					return 4000 + i;
				}
			}
			for(int i = 0; i < planetData_.Length; i++)
			{
				if(planetData_[i] != null && script == planetData_[i].rescueScript_)
				{
					return 5000 + i;
				}
			}
			for(int i = 0; i < itemData_.Length; i++)
			{
				if(itemData_[i] != null && script == itemData_[i].execsScript_)
				{
					return 6000 + i;
				}
			}

			if(bririlin.common.cfg.Config.PRINT) bririlin.unity.util.Log.Info("getDelayId:-1", (System.Exception)null);
			return -1;
		}

		public int[][] GetDelayScript(int delayId)
		{
			// Decodes the bands from GetDelayId: the thousands pick the table and the remainder
			// picks the index. For example, 2003 gives exploreData_[3].successScript_. Ids of 7000
			// and above give null.
			int index = delayId % 1000;
			if(delayId < 1000)
			{
				return eventData_[index].execsScript_;
			}
			else if(delayId < 2000)
			{
				return exploreData_[index].battleWinScript_;
			}
			else if(delayId < 3000)
			{
				return exploreData_[index].successScript_;
			}
			else if(delayId < 4000)
			{
				return exploreData_[index].failExecScript_;
			}
			else if(delayId < 5000)
			{
				return exploreData_[index].returnScript_;
			}
			else if(delayId < 6000)
			{
				return planetData_[index].rescueScript_;
			}
			else if(delayId < 7000)
			{
				return itemData_[index].execsScript_;
			}
			return null;
		}


		/// <summary>
		/// The current top form is passed as the parent of the new one.
		/// </summary>
		public bool Push(bririlin.unity.form.FormBase form)
		{
			global::form.FormManager fm = global::form.FormManager.GetInstance();
			return fm.Push(fm.GetCurrentForm(), form);
		}

		public void AddEffectSurplus(int x, int y, int value)
		{
			// Effects share the layout [type, x, y, ...]. For surplus, index 3 holds the value and
			// index 4 is an age counter starting at 0.
			effect_.AddElement(new int[]{
				EFF_SURPLUS, x, y, value, 0});
		}

		public void AddEffectDeficit(int x, int y, int value)
		{
			// The deficit stores the negated value in the same slot surplus uses.
			effect_.AddElement(new int[]{
				EFF_DEFICIT, x, y, -value, 0});
		}

		public void AddEffectDamage(int x, int y, int damage)
		{
			// For damage, index 3 is the age that also lifts the number, and index 4 is the number
			// drawn.
			effect_.AddElement(new int[]{
				EFF_DAMAGE, x, y, 0, damage});
		}

		public void AddEffectAnimation(int humanId, int x, int y, int seb)
		{
			effect_.AddElement(new int[]{
				EFF_ANIMATION, x, y, seb, 0, humanId});
		}

		public void AddEffectBattleAnimation(int humanId, int x, int y, int seb, int z)
		{
			effect_.AddElement(new int[]{
				EFF_BATTLE_ANIMATION, x, y, seb, 0, humanId, z});
		}

		public void AddEffectCharaPop(int chara, int type, int x, int y, int vx, int vy)
		{
			// Position and velocity are stored scaled by 4096 so that per-tick motion and gravity
			// keep fractional precision in ints.
			effect_.AddElement(new int[]{
				EFF_CHARA_POP, chara, type, x * 4096, y * 4096, vx * 4096, vy * 4096});
		}

		public void AddEffectFriendship(int x, int y, int value, int wait)
		{
			// Index 3 starts at minus the wait, so nothing is drawn until UpdateEffect has counted
			// it up to 0.
			effect_.AddElement(new int[]{
				EFF_FRIENDSHIP_UP, x, y, -wait, value});
		}

		public void AddEffectCulture(int x, int y, int value, int wait)
		{
			effect_.AddElement(new int[]{
				EFF_CULTURE, x, y, -wait, value});
		}

		public void AddEffectBattleSebPop(int seb, int frame, int x, int y, int vx, int vy)
		{
			effect_.AddElement(new int[]{
				EFF_POP_BATTLE_SEB, seb, frame, x * 4096, y * 4096, vx * 4096, vy * 4096});
		}

		public void DrawEffect(bririlin.unity.ui.Graphics g, int camX, int camY)
		{
			for(int i = 0; i < effect_.Size(); i++)
			{
				int[] effect = (int[])effect_.ElementAt(i);
				if(effect[0] == EFF_SURPLUS)
				{
					// The shown number depends on the currency setting and the language. With the
					// non-point currency it is the raw value in Japanese and ten times the value
					// otherwise. With points it is the value divided by ten. The third-language
					// case always uses the raw value.
					bool isPoint = sysSave_.ints[SYSSAVEI_CURRENCY] == 1;
					string valueStr;
					if(!isPoint)
					{
						if(bririlin.unity.util.Language.Japanese())
						{
							valueStr = java.lang.JString.ValueOf(effect[3]);
						}
						else
						{
							valueStr = java.lang.JString.ValueOf(effect[3] * 10);
						}
					}
					else
					{
						valueStr = java.lang.JString.ValueOf(effect[3] / 10);
					}
					if(IsLanguageThird())
					{
						valueStr = java.lang.JString.ValueOf(effect[3]);
					}

					int x = effect[1] - java.lang.StringEx.Length(valueStr) * 7 / 2 - 6;
					// The vertical offset ((t - 10)² - 100) / 10 traces an arc over the age t: 0
					// at t = 0, -10 at t = 10 and 0 again at t = 20.
					int y = effect[2] + ((effect[4] - 10) * (effect[4] - 10) -
					        100) / 10;

					for(int j = 0; j < java.lang.StringEx.Length(valueStr); j++)
					{
						char c = java.lang.StringEx.CharAt(valueStr, j);
						// Each character picks a sprite frame by its offset from '0', and each
						// digit advances 7 pixels.
						resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY,
						                                        resCom_.img, c - '0', -1);
						x += 7;
					}

					if(IsLanguageThird()) //スペイン語とか
					{
						resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY, resCom_.img, 14, -1);
					}
					else if(bririlin.unity.util.Language.Japanese())
					{
						if(!isPoint)
						{
							resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY, resCom_.img, 10, -1);
						}
						else
						{
							resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY, resCom_.img, 11, -1);
							// Frame 11 goes after the digits. x is then moved to one digit-width
							// before the first digit, so frame 13 is drawn in front of the number.
							x = effect[1] - java.lang.StringEx.Length(valueStr) * 7 / 2 - 6 - 7;
							resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY, resCom_.img, 13, -1);
						}
					}
					else
					{
						if(!isPoint)
						{
							resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY, resCom_.img, 11, -1);
							x = effect[1] - java.lang.StringEx.Length(valueStr) * 7 / 2 - 6 - 7;
							resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY, resCom_.img, 12, -1);
						}
						else
						{
							resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY, resCom_.img, 11, -1);
							x = effect[1] - java.lang.StringEx.Length(valueStr) * 7 / 2 - 6 - 7;
							resCom_.seb[RESCOM_SEB_NUM2].DrawFrame(g, x - camX, y - camY, resCom_.img, 13, -1);
						}
					}
				}

				else if(effect[0] == EFF_DEFICIT)
				{
					bool isPoint = sysSave_.ints[SYSSAVEI_CURRENCY] == 1;
					string valueStr;
					if(!isPoint)
					{
						if(bririlin.unity.util.Language.Japanese())
						{
							valueStr = java.lang.JString.ValueOf(effect[3]);
						}
						else
						{
							valueStr = java.lang.JString.ValueOf(effect[3] * 10);
						}
					}
					else
					{
						valueStr = java.lang.JString.ValueOf(effect[3] / 10);
					}

					// The deficit uses the same position and arc as surplus, drawn from a
					// different number sprite set.
					int x = effect[1] - java.lang.StringEx.Length(valueStr) * 7 / 2 - 6;
					int y = effect[2] + ((effect[4] - 10) * (effect[4] - 10) -
					        100) / 10;

					for(int j = 0; j < java.lang.StringEx.Length(valueStr); j++)
					{
						char c = java.lang.StringEx.CharAt(valueStr, j);
						resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY,
						                                        resCom_.img, c - '0', -1);
						x += 7;
					}
					resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY, resCom_.img, 10, -1);

					if(bririlin.unity.util.Language.Japanese())
					{
						if(!isPoint)
						{
							resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY, resCom_.img, 10, -1);
						}
						else
						{
							resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY, resCom_.img, 11, -1);
							x = effect[1] - java.lang.StringEx.Length(valueStr) * 7 / 2 - 6 - 7;
							resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY, resCom_.img, 13, -1);
						}
					}
					else
					{
						if(!isPoint)
						{
							resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY, resCom_.img, 11, -1);
							x = effect[1] - java.lang.StringEx.Length(valueStr) * 7 / 2 - 6 - 7;
							resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY, resCom_.img, 12, -1);
						}
						else
						{
							resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY, resCom_.img, 11, -1);
							x = effect[1] - java.lang.StringEx.Length(valueStr) * 7 / 2 - 6 - 7;
							resCom_.seb[RESCOM_SEB_NUM16].DrawFrame(g, x - camX, y - camY, resCom_.img, 13, -1);
						}
					}
				}
				else if(effect[0] == EFF_DAMAGE)
				{
					int x = effect[1] - camX;
					int y = effect[2] - camY - effect[3];

					int alpha = 255;
					// The number rises one pixel per tick of age. It is drawn at half alpha at age
					// 8 and quarter alpha at age 9, and the default render mode is restored
					// afterwards.
					if(effect[3] == 8)
					{
						alpha = 128;
					}

					if(effect[3] == 9)
					{
						alpha = 64;
					}

					if(alpha != 255)
					{
						g.SetRenderMode(bririlin.unity.ui.Graphics.MODE_FADE, alpha, 255 - alpha);
					}

					DrawNumImage(g, RESCOM_SEB_NUM12, java.lang.JString.ValueOf(effect[4]), x + 5, y, 0, bririlin.unity.ui.Graphics.RIGHT);

					if(alpha != 255)
					{
						g.SetRenderMode(bririlin.unity.ui.Graphics.MODE_DEFAULT, 255, 0);
					}
				}
				else if(effect[0] == EFF_ANIMATION)
				{
					int x = effect[1] - camX;
					int y = effect[2] - camY;

					// A human id other than -1 makes the position relative to that human. If the
					// human is gone, the effect is skipped this frame but stays queued.
					if(effect[5] != -1)
					{
						bool exists = false;
						for(int j = 0; j < humans_.Size(); j++)
						{
							game.Human hm = (game.Human)humans_.ElementAt(j);

							if(hm.id_ != effect[5]) continue;

							x += (int)hm.x_;
							y += (int)hm.y_;
							exists = true;
							break;
						}
						if(!exists) continue;
					}

					if(effect[0] == EFF_ANIMATION)
					{
						resCom_.seb[effect[3]].DrawFrame(
							g, x, y, resCom_.img, effect[4], -1);
					}
				}
				else if(effect[0] == EFF_CHARA_POP)
				{
					data.Character chara = characters_[effect[1]];
					int seb = chara.GetDefaultMotionSeb(11);
					// An equipped weapon replaces the default motion sprite with the weapon item's
					// own.
					if(chara.weapon_ != -1)
					{
						seb = itemData_[chara.weapon_].data_[1];
					}
					DrawHuman(g, effect[3] / 4096, effect[4] / 4096, seb, 0, effect[2], chara);
				}
				else if(effect[0] == EFF_FRIENDSHIP_UP)
				{
					if(effect[3] >= 0)
					{
						int x = effect[1] - camX;
						int y = effect[2] + ((effect[3] - 10) * (effect[3] - 10) - 100) / 10 - camY;
						resCom_.seb[RESCOM_SEB_FRIENDSHIP_UP].DrawFrame(g, x - 6, y, resCom_.img, 0, -1);
					}
				}
				else if(effect[0] == EFF_CULTURE)
				{
					if(effect[3] >= 0)
					{
						int x = effect[1] - camX;
						int y = effect[2] + ((effect[3] - 10) * (effect[3] - 10) -
						        100) / 10 -
						        camY;
						resCom_.DrawSeb(
							g, x - 6, y, RESCOM_SEB_ICON, ICON_CULTURE);
					}
				}
				else if(effect[0] == EFF_POP_BATTLE_SEB)
				{
					resBattle_.DrawSeb(g, effect[3], effect[4], effect[1], effect[2]);
				}
			}
		}

		public void UpdateEffect()
		{
			// Walks backwards so that RemoveElementAt does not shift an entry that has not been
			// visited yet.
			for(int i = effect_.Size() - 1; i >= 0; i--)
			{
				int[] effect = (int[])effect_.ElementAt(i);
				if(effect[0] == EFF_SURPLUS)
				{
					// The post-increment test removes the entry on the 22nd update, once the age
					// has reached 21, so the drawn ages run from 0 to 21.
					if(effect[4]++ > 20)
					{
						effect_.RemoveElementAt(i);
					}
				}
				else if(effect[0] == EFF_DEFICIT)
				{
					if(effect[4]++ > 20)
					{
						effect_.RemoveElementAt(i);
					}
				}
				else if(effect[0] == EFF_DAMAGE)
				{
					// Damage numbers are removed on the 10th update, after being drawn at ages 0
					// to 9.
					if(effect[3]++ > 8)
					{
						effect_.RemoveElementAt(i);
					}
				}
				else if(effect[0] == EFF_ANIMATION)
				{
					if(effect[4]++ >= resCom_.seb[effect[3]].GetMaxFrame())
					{
						effect_.RemoveElementAt(i);
					}
				}
				else if(effect[0] == EFF_BATTLE_ANIMATION)
				{
					if(effect[4]++ >= resBattle_.seb[effect[3]].GetMaxFrame())
					{
						effect_.RemoveElementAt(i);
					}
				}
				else if(effect[0] == EFF_CHARA_POP)
				{
					effect[3] += effect[5];
					effect[4] += effect[6];
					// 12288 is 3 × 4096, so the vertical speed grows by 3 pixels per tick. The
					// entry is removed once its y drops below 0.
					effect[6] += 12288;
					if(effect[4] < 0) //y
					{
						effect_.RemoveElementAt(i);
					}
				}
				else if(effect[0] == EFF_FRIENDSHIP_UP)
				{
					// With a wait of w, the counter starts at -w, so the entry lasts w + 22
					// updates.
					if(effect[3]++ > 20)
					{
						effect_.RemoveElementAt(i);
					}
				}
				else if(effect[0] == EFF_CULTURE)
				{
					if(effect[3]++ > 20)
					{
						effect_.RemoveElementAt(i);
					}
				}
				else if(effect[0] == EFF_POP_BATTLE_SEB)
				{
					effect[3] += effect[5];
					effect[4] += effect[6];
					effect[6] += 12288;
					if(effect[4] < 0) //y
					{
						effect_.RemoveElementAt(i);
					}
				}
			}
		}

		public void SerializeHumans(java.io.OutputStream os, java.util.Vector humans)
		{
			if(humans == null)
			{
				// A count of -1 marks a null list, and DeserializeHumans turns it back into null.
				bririlin.unity.util.StreamUtil.WriteInt(os, -1);
				return;
			}

			bririlin.unity.util.StreamUtil.WriteInt(os, humans.Size());
			for(int i = 0; i < humans.Size(); i++)
			{
				game.Human h = (game.Human)humans.ElementAt(i);
				h.Serialize(os);
			}
		}

		public java.util.Vector DeserializeHumans(java.io.InputStream stream)
		{
			int num = bririlin.unity.util.StreamUtil.ReadInt(stream);

			if(num == -1) return null;

			// Every human is created before any of them reads its data from the stream.
			java.util.Vector humans = new java.util.Vector();
			for(int i = 0; i < num; i++)
			{
				humans.AddElement(new game.Human());
			}

			for(int i = 0; i < humans.Size(); i++)
			{
				game.Human h = (game.Human)humans.ElementAt(i);
				h.Deserialize(stream);
			}

			return humans;
		}

		public void SerializeScripts(java.io.OutputStream os, java.util.Vector scripts)
		{
			// Writes the row count, then each row as its length followed by its values.
			bririlin.unity.util.StreamUtil.WriteInt(os, scripts.Size());
			for(int i = 0; i < scripts.Size(); i++)
			{
				int[] script = (int[])scripts.ElementAt(i);
				bririlin.unity.util.StreamUtil.WriteInt(os, script.Length);
				for(int j = 0; j < script.Length; j++)
				{
					bririlin.unity.util.StreamUtil.WriteInt(os, script[j]);
				}
			}
		}

		public java.util.Vector DeserializeScripts(java.io.InputStream stream)
		{
			java.util.Vector scripts = new java.util.Vector();

			int num = bririlin.unity.util.StreamUtil.ReadInt(stream);
			for(int i = 0; i < num; i++)
			{
				int[] script = new int[bririlin.unity.util.StreamUtil.ReadInt(stream)];
				for(int j = 0; j < script.Length; j++)
				{
					script[j] = bririlin.unity.util.StreamUtil.ReadInt(stream);
				}
				scripts.AddElement(script);
			}

			return scripts;
		}

		public void SerializeStock(java.io.OutputStream os, int[] stock)
		{
			if(stock == null)
			{
				bririlin.unity.util.StreamUtil.WriteInt(os, -1);
				return;
			}

			// Only positive entries are written, each as a byte index and a short count. Indices
			// above 127 and counts above 32767 do not survive these narrowing casts.
			int stockNum = 0;
			for(int i = 0; i < stock.Length; i++)
			{
				if(stock[i] > 0) stockNum++;
			}
			bririlin.unity.util.StreamUtil.WriteInt(os, stockNum);

			for(int i = 0; i < stock.Length; i++)
			{
				if(stock[i] > 0)
				{
					bririlin.unity.util.StreamUtil.WriteByte(os, (sbyte)i);
					bririlin.unity.util.StreamUtil.WriteShort(os, (short)stock[i]);
				}
			}
		}

		public int[] DeserializeStock(java.io.InputStream stream)
		{
			int num = bririlin.unity.util.StreamUtil.ReadInt(stream);
			if(num == -1)
				return null;

			// The array is sized to the item table, so any item that was not written reads back as
			// 0.
			int[] st = new int[itemData_.Length];
			for(int i = 0; i < num; i++)
			{
				int id = bririlin.unity.util.StreamUtil.ReadByte(stream);
				st[id] = bririlin.unity.util.StreamUtil.ReadShort(stream);
			}

			return st;
		}

		public int GetSeason(int month)
		{
			// Takes a zero-based month. Months 12, 1 and 2 after the increment fall through to
			// winter; for example, month 11 becomes 12 and returns 3.
			month++;

			if(3 <= month && month <= 5)
			{
				return 0; // spring
			}
			else if(6 <= month && month <= 8)
			{
				return 1; // summer
			}
			else if(9 <= month && month <= 11)
			{
				return 2; // autumn
			}

			return 3; // winter
		}

		public int[] IntegerVectorToIntAry(java.util.Vector ary)
		{
			int[] array = new int[ary.Size()];
			for(int i = 0; i < array.Length; i++)
			{
				// Each element must be a boxed integer, or the cast throws.
				array[i] = ((java.lang.JInteger)ary.ElementAt(i)).IntValue();
			}
			return array;
		}

		public void PlayBgm(int bgm)
		{
			// If the requested track is already in state 2, nothing happens. Otherwise every BGM
			// track in state 2 is stopped before the new one plays.
			if(resSound_.sound[bgm].GetState() == 2)
			{
				return;
			}

			for(int i = 0; i < BGM.Length; i++)
			{
				if(resSound_.sound[BGM[i]].GetState() == 2)
				{
					resSound_.sound[BGM[i]].Stop();
				}
			}
			bririlin.unity.ui.SoundPlayer.GetInstance().Play(resSound_.sound[bgm]);
		}

		public void PlaySe(int se)
		{
			bririlin.unity.ui.SoundPlayer sp = bririlin.unity.ui.SoundPlayer.GetInstance();
			if(resSound_.sound[se] != null)
			{
				// Plays only from states 0 and 3, so a sound in any other state is not restarted.
				// Missing sounds are skipped.
				if(resSound_.sound[se].GetState() == 3 ||
				   resSound_.sound[se].GetState() == 0)
				{
					sp.Play(resSound_.sound[se]);
				}
			}
		}

		public void PlayJingle(int jingle)
		{
			// The jingle is registered with the value 20 before it is played as a sound effect.
			Main.SetJingle(resSound_.sound[jingle], 20);
			PlaySe(jingle);
		}

		public string GetHttpErrorText()
		{
			string str = "通信を許可し電波状況\nを確認して下さい";
			// The library's error text is used when it has one; otherwise the built-in message is
			// returned.
			if(bririlin.unity.io.Http.GetErrorText() != null)
				str = bririlin.unity.io.Http.GetErrorText();
			return str;
		}
	}
}
