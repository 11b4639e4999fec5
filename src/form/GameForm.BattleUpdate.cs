/*
 * Advances one frame of a battle. It trims the on-screen log, moves bullets and applies their
 * hits, then runs control, collision and update passes over soldier and enemy forces in that
 * order. Forces left without an opponent in their lane are merged or moved to another lane, and a
 * finished battle plays a jingle and ends after 60 frames. Each stage first stores a checkpoint
 * number in err, and any exception is rethrown with that number.
 */
using System;
using java.lang;

using java.util;

using main;
using form;
using game;
using data;

namespace form
{
	public partial class GameForm : MyFormBase {

		/// <summary>
		/// frameCount is only compared with zero, which gates the button handling at the end.
		/// </summary>
		private void BattleUpdate(int frameCount) {
			int err=0;
			try { 
			apdat_.resCom_.seb[1].Frame();

			err=(1);

			err=(2);
			if((apdat_.battleLog_.Size()==battleLogSize_)) {
				battleLogFrame_++;
				// Once the log size has stayed unchanged for more than 10 frames, an
				// empty line is added so old messages scroll away.
				if((battleLogFrame_>(10))) {
					apdat_.battleLog_.AddElement(string.Empty);
				}
			} else {
				battleLogSize_=(apdat_.battleLog_.Size());
				battleLogFrame_=(0);
			}
			// Keeps only the newest 4 log entries by removing from the front; with 6 entries the 2
			// oldest go. The counters are reset so the idle timer restarts.
			if((apdat_.battleLog_.Size()>4)) {
				for(int i=(apdat_.battleLog_.Size()-4), l=(0);(l<i);l++) {
					apdat_.battleLog_.RemoveElementAt(0);
				}
				battleLogSize_=(4);
				battleLogFrame_=(0);
			}

		{
			err=(3);
			int enemyHp=(0);
			for(int i = 0; i < apdat_.enemies_.Size(); i++) {
				Human human=(Human)apdat_.enemies_.ElementAt(i);
				enemyHp+=(human.GetCharacter().GetHP());
			}
		}

		{
			err=(4);
			// Walks backwards because bullets are removed at index i during the loop, and that
			// leaves the indices still to be visited unchanged.
			for(int i = apdat_.bullets_.Size()-1 ; i >= (0); i--) {
				Bullet b=(Bullet)apdat_.bullets_.ElementAt(i);
				err=(5);
				data.BulletData bd=apdat_.bulletData_[b.model_];
				// Type 4 bullets pierce, damaging several humans in range instead of stopping at
				// the first.
				bool pierce = bd.type_ == 4;

				err=(6);
				b.x_=(b.x_+b.vx_);
				b.y_=(b.y_+b.vy_);
				b.height_=(b.height_+b.vh_);

				err=(7);
				// A bullet that falls below height -15 is removed, and type 3 bullets leave a bomb
				// effect where they land.
				if((b.height_<-15)) {
					if(apdat_.bulletData_[b.model_].type_ == 3)
						apdat_.AddEffectBattleAnimation(-1, (int)b.x_, (int)b.y_, AppData.RESBATTLE_SEB_BOMB, (int)b.y_+3);
					apdat_.bullets_.RemoveElementAt(i);
					continue;
				}

				err=(8);
				// Animation 1 picks the frame from vertical speed: vh 1.0 gives frame 1, 0 gives
				// 2, -1.0 gives 3 and -2.0 gives 4. Animation 0 loops, and animation 2 stops on
				// the last frame.
				if((bd.animation_==1)) {
					if((b.vh_>0.5)) {
						b.frame_=(1);
					} else     if((b.vh_<-1.5)) {
						b.frame_=(4);
					} else     if((b.vh_<-0.5)) {
						b.frame_=(3);
					} else {
						b.frame_=(2);
					}
				} else     if((bd.animation_==0)) {
					b.frame_=((b.frame_+1)%apdat_.resBullet_.seb[bd.resource_].GetMaxFrame());
				} else     if((bd.animation_==2)) {
					b.frame_=(AppData.ClampMax((b.frame_+1), (apdat_.resBullet_.seb[bd.resource_].GetMaxFrame()-1)));
				}

				err=(9);
				if(((bd.type_==1)||(bd.type_==3))) {
					// Types 1 and 3 arc, losing 0.35 of vertical speed each frame.
					b.vh_ = b.vh_ - (0.35f);
				}

				err=(10);
				// Bullets outside x from -240 to 240 are dropped.
				if(((b.x_<-240f)||(240f<b.x_))) {
					apdat_.bullets_.RemoveElementAt(i);
					continue;
				}

				err=(11);
				// Zero-damage bullets still fly but never hit.
				if(0==b.damage_) {
					continue;
				}

				err=(12);
				// hitWait counts down to 0 and hits are tested only at 0. Piercing bullets reset
				// it to 3, so they test every third frame.
				b.hitWait=(AppData.ClampMin((b.hitWait-1), 0));
				if(0<b.hitWait) {
					continue;
				}

				err=(13);
				// The target side is the opposite of the bullet's origin, searched in the bullet's
				// lane yi_.
				int targetforcetype=(1);
				if((b.fromType_==1)) {
					targetforcetype=(0);
				}

				err=(14);
				Force targetForce=(apdat_.SearchForce(targetforcetype, 0, b.yi_));
				if((null!=targetForce)) {
					err=(15);
					if(pierce) {
						err=(16);
						for(int j=(0);((j<targetForce.humans_.Size())&&(0<b.damage_));j++) {
							Human human=(Human)targetForce.humans_.ElementAt(j);
							bool hit=false;
							if((human.type_==1)) {
								// A human counts as hit inside a 45-wide window on one side of the
								// bullet, chosen by the human's type.
								hit = (((b.x_-45)<=human.x_)&&(human.x_<b.x_));
							}
							if((human.type_==0)) {
								hit = ((b.x_<=human.x_)&&(human.x_<(b.x_+45)));
							}

							if(hit) {
								// Each hit takes a third of the remaining damage, rounded down, or
								// all of it once that third is 0. For example, 10 leaves 7, then
								// 5; the loop stops when damage reaches 0.
								int d=(b.damage_/(3));
								if((((d==0)&&(0<b.damage_)))) {
									d=(b.damage_);
								}
								human.Damage(d, null);
								b.damage_ = AppData.ClampMin((b.damage_-d), 0);
							}
						}
						err=(17);
						b.hitWait=(3);
					} else     if((bd.type_==3)) {
						err=(18);
						for(int j=(0);j < targetForce.humans_.Size();j++) {
							Human human=(Human)targetForce.humans_.ElementAt(j);
							// A bomb hits the first human within 6 units horizontally whose height
							// test passes, then the bullet is removed.
							bool hit=((b.x_-6)<=human.x_)&&(human.x_<(b.x_+6));
							if(!hit)
								continue;

							int humanWidth=(apdat_.GetHumanWidth(human.GetCharacter()));
							hit = ((b.y_-b.height_)>(human.y_-humanWidth-5));
							if(hit) {
								apdat_.AddEffectBattleAnimation(-1, (int)human.x_, ((int)human.y_)-8, AppData.RESBATTLE_SEB_BOMB, (int)human.y_+3);
								human.Damage(b.damage_, null);
								apdat_.bullets_.RemoveElementAt(i);
								break;
							}
						}
						err=(19);
					} else {
						err=(20);
						// Other bullets check only the front human and hit once they reach it from
						// the side its type faces, dealing full damage.
						Human target=(Human)targetForce.humans_.FirstElement();
						if(
						((((target.type_==1)) && (target.x_<=b.x_)) || ((((target.type_==0)) && (b.x_<=target.x_))))) {
							int damage=(b.damage_);
							if((bd.type_==3)) {
								apdat_.AddEffectBattleAnimation(-1, (int)target.x_, ((int)target.y_)-8, AppData.RESBATTLE_SEB_BOMB,(int)target.y_+3);
							}
							target.Damage(damage, null);
							apdat_.bullets_.RemoveElementAt(i);
						}
						err=(21);
					}
					err=(22);
				}
				err=(23);
			}
		}

		{
		err=(24);
		// Soldiers come first and enemies second, so (t+1)%2 names the opposing side.
		Vector[] forces=new Vector[]{apdat_.soldierForce_, apdat_.enemyForce_};

		err=(25);
		for(int t=(0);t<forces.Length;t++) {
			for(int k=(0);k<forces[t].Size();k++) {
				Force force=(Force)forces[t].ElementAt(k);
				for(int j=(0);j<force.humans_.Size();j++) {
					Human human=(Human)force.humans_.ElementAt(j);
					// Control gets the human's index within its force; escaping humans get -1.
					human.Control(j);
				}
			}
		}
		if(escape_) {
			for(int i=(0);i < apdat_.humans_.Size();i++) {
				Human human=(Human)apdat_.humans_.ElementAt(i);
				if(!human.escape_)
					continue;

				human.Control(-1);
			}
		}

		err=(26);
		for(int t=(0);t<forces.Length;t++) {
			for(int k=(0);k<forces[t].Size();k++) {
				Force force=(Force)forces[t].ElementAt(k);
				// Collision runs only for the first human of each force.
				Human human=(Human)force.humans_.FirstElement();
				human.Collision();
			}
		}

		err=(27);
		for(int t=(0);t<forces.Length;t++) {
			for(int k=(0);k<forces[t].Size();k++) {
				Force force=(Force)forces[t].ElementAt(k);
				for(int j=(0);j<force.humans_.Size();j++) {
					Human human=(Human)force.humans_.ElementAt(j);
					human.Update(j);
				}
			}
		}
		if(escape_) {
			for(int i=(0);i < apdat_.humans_.Size();i++) {
				Human human=(Human)apdat_.humans_.ElementAt(i);
				if(!human.escape_)
					continue;

				human.Update(-1);
			}
		}

		err=(28);
		for(int t=(0);t<forces.Length;t++) {
			// Merging needs more than one force on this side and at least one opposing force.
			if(forces[t].Size()<=1)
				continue;
			if(forces[(t+1)%2].Size()==0)
				continue;

		err=(29);
			for(int k = forces[t].Size()-1 ; k >= (0); k--) {
		err=(30);
				Force force=(Force)forces[t].ElementAt(k);

		err=(31);
				int idx=(1);
				if((force.type_==1)) {
					idx=(0);
				}
				// A force with no opponent in its lane joins the same-side force with the lowest
				// score, lane gap × 10 + size. From lane 2, lane 3 with 4 humans scores 14 and
				// beats lane 0 with 1 human (21).
				Force enemyForce=(apdat_.SearchForce(idx, 0, force.yi_));
				if(enemyForce!=null)
					continue;

		err=(32);
				int best=(int.MaxValue);
				int bestIdx=(-1);
				for(int k2=(0);k2<forces[t].Size();k2++) {
					if(k2==k)
						continue;

					Force dstForce=(Force)forces[t].ElementAt(k2);
					int dif=(java.lang.JMath.Abs(force.yi_-dstForce.yi_)*(10)+dstForce.humans_.Size());
					if(dif<best) {
						best=(dif);
						bestIdx=(k2);
					}
				}

		err=(33);
				if(bestIdx!=-1)
					apdat_.MergeForce(force, (Force)forces[t].ElementAt(bestIdx), force.humans_.Size(), 1);
		err=(34);
			}
		err=(35);
		}

		// A remaining force with no opponent in its lane moves to the lane of the first enemy
		// force that faces none of this side. If none qualifies, the last enemy force checked is
		// used; with no enemies it stays put.
		for(int t=(0);t < forces.Length;t++) {
			for(int k = forces[t].Size()-1 ; k >= (0); k--) {
				Force force=(Force)forces[t].ElementAt(k);

				int idx=(1);
				if((force.type_==1)) {
					idx=(0);
				}
				Force enemyForce=(apdat_.SearchForce(idx, 0, force.yi_));
				if(enemyForce!=null)
					continue;

				Vector enemyForces=(forces[(t+1)%2]);
				int k2;
				for(k2=(0);k2<enemyForces.Size();k2++) {
					enemyForce=(Force)enemyForces.ElementAt(k2);
					if(apdat_.SearchForce(force.type_, 0, enemyForce.yi_)==null)
						break;
				}

				if(enemyForce!=null)
					force.yi_=(enemyForce.yi_);
			}
		}

		err=(36);
		// The battle ends when either side has no forces. The jingle plays on the first such
		// frame, and BattleEnd runs at frame 60.
		bool battleResult=(apdat_.soldierForce_.Size()==0)||(apdat_.enemyForce_.Size()==0);
		if(battleResult) {
			if(battleResultFrame_==(0)) {
				if((apdat_.enemyForce_.Size()==0)) {
					apdat_.PlayJingle(AppData.RESSOUND_SND_WIN);
				} else {
					apdat_.PlayJingle(AppData.RESSOUND_SND_LOSE);
				}
			}

			battleResultFrame_++;
			if((60<=battleResultFrame_)) {
				BattleEnd();
				return;
			}
		}

		err=(37);
		// Buttons are read only on frame 0 of the update. The high-speed and normal-speed labels
		// store speed setting 2 or 1 in SAVEI_BATTLE_SPEED.
		if(frameCount==0) {
			if(apdat_.IsPushSoftLabel(AppData.SOFT_ESCAPE)&&(!escape_)) {
				dialog_ = SubForm.MakeDialog("戦闘から退却します", "はい\tいいえ");
				dialog_.dialogId_ =(DLGID_ESCAPE);
				Push(dialog_);
			} else     if(apdat_.IsPushSoftLabel(AppData.SOFT_HIGHSPEED)) {
				apdat_.save_.ints[AppData.SAVEI_BATTLE_SPEED] = 2;
				SetStateSoftLabel(state_);
			} else     if(apdat_.IsPushSoftLabel(AppData.SOFT_NORMALSPEED)) {
				apdat_.save_.ints[AppData.SAVEI_BATTLE_SPEED] = 1;
				SetStateSoftLabel(state_);
			}
		}
		}
			} catch(System.Exception ex) {
				// The checkpoint number in the message shows which stage threw.
				throw new System.Exception("(UPD EXCEPTION="+ex.ToString()+",err="+err+")");
			}
		}
	}
}
