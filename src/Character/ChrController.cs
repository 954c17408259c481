/*
 * Manages the characters and named objects of one screen. Adding or removing them updates the
 * BitmapScreen, the lookup hashes and the enemy and player counts. Update pushes overlapping
 * active characters apart on the X/Z plane and runs an event area's event when a player enters it.
 * Limit clamps positions to LimitRect and can also clamp players to the camera rectangle. ATK and
 * GetChrInRect use the same depth band and rectangle overlap test to find targets. Chrs, Players
 * and Items are assigned from outside and are indexed without null checks, so they must be set
 * before the methods that scan them run.
 */
using System;
using Microsoft.Xna.Framework;
using RenroZo.Core;
using RenroZo.Data;
using RenroZo.LoaderInfo;
using RenroZo.Menu.Screen;
using RenroZo.Scean;
using RenroZo.Display;
using RenroZo.Lib;
using RenroZo.RSEffect;
using System.Collections.Generic;
using RenroZo.Display.Item;

namespace RenroZo.Character
{
    public class ChrController
    {
        /// <summary>
        /// Every added character and object is also added to and removed from this screen. Its DB,
        /// EventItemController and Camera are used for spawning, events and the player clamp.
        /// </summary>
        private BitmapScreen _BitmapScreen;
        /// <summary>
        /// Holds objects added with AddBitmapObj, keyed by the caller's uid. RemoveBitmapObj and
        /// GetBitmapObj look them up by the same key.
        /// </summary>
        private DHash<string, BitmapObj> _ObjHash;

        /// <summary>
        /// Scanned by Update, Limit, SetOperation, GetNearEnemy, ATK and GetChrInRect. Entries that
        /// are not IsActive are skipped everywhere.
        /// </summary>
        public BitmapCharacter[] Chrs;
        /// <summary>
        /// Holds characters from AddChr, keyed by ChrParam.UniqueId. RemoveChr removes them by the
        /// same id.
        /// </summary>
        public DHash<string, BitmapCharacter> ChrHash;

        public PlayerObj[] Players;
        /// <summary>
        /// Raised by AddChr and lowered by RemoveChr for each PlayerObj.
        /// </summary>
        public int PlayerCount;
        /// <summary>
        /// Raised together with PlayerCount in AddChr.
        /// </summary>
        public int AlivePlayerCount;

        /// <summary>
        /// Limit clamps each active character to these bounds: Left and Right bound X, Top and
        /// Bottom bound Z.
        /// </summary>
        public Rectangle LimitRect;

        /// <summary>
        /// Copied to each character as it is added, and pushed to active characters by
        /// SetOperation.
        /// </summary>
        public bool IsOperation;

        /// <summary>
        /// Four fixed slots. AddEventAreas fills null slots and RemoveEventAreas nulls them again;
        /// an area that finds no free slot is not stored.
        /// </summary>
        public EventArea[] EventAreas;

        public DisplayItem[] Items;

        /// <summary>
        /// Counts added characters whose GroupID is non-zero.
        /// </summary>
        public int EnemyCount;


        /// <summary>
        /// Executed by RemoveChr when EnemyCount reaches zero, then set to null so it runs only
        /// once per assignment.
        /// </summary>
        public string DefeatEvent;

        /// <summary>
        /// When true, Limit also keeps active players inside the camera's Trans.Rect.
        /// </summary>
        public bool UsePlayerCameraLimit = true;

        /// <summary>
        /// Supplies generated ids for characters added without a uid. It is created with the "chr_"
        /// prefix.
        /// </summary>
        private UniqueKeyController ChrUniqueKey;

        public ChrController(BitmapScreen bitmap_screen)
        {
            _BitmapScreen = bitmap_screen;
            _ObjHash = new DHash<string, BitmapObj>(10);
            ChrHash = new DHash<string, BitmapCharacter>(32);

            IsOperation = true;

            EventAreas = new EventArea[4];

            ChrUniqueKey = new UniqueKeyController("chr_", "", 200);
        }

        /// <summary>
        /// キャラクターを追加します
        /// </summary>
        public void AddChr(BitmapCharacter chr, string uid)
        {
            // A given uid is used as is; with null, ChrUniqueKey supplies one. The resulting id
            // becomes the ChrHash key.
            if (uid != null)
            {
                chr.ChrParam.UniqueId = uid;
            }
            else
            {
                chr.ChrParam.UniqueId = ChrUniqueKey.GetUniqueKey();
            }
            chr.IsOperation = IsOperation;

            _BitmapScreen.Add(chr);

            ChrHash.Add(chr.ChrParam.UniqueId, chr);

            // Any non-zero GroupID counts as an enemy, so group 0 is the side left out of
            // EnemyCount.
            if (chr.ChrParam.GroupID != 0)
            {
                EnemyCount++;
            }

            if (chr is PlayerObj)
            {
                PlayerCount++;
                AlivePlayerCount++;
            }



        }

        /// <summary>
        /// キャラクターを追加します
        /// </summary>
        public void AddChrRange(SceneItemInfo[] sceneItemInfoList)
        {
            for (int i = 0; i < sceneItemInfoList.Length; i++)
            {
                SceneItemInfo siinfo = sceneItemInfoList[i];

                // A null entry returns from the whole method, so no entries after the first null
                // are added.
                if (siinfo == null)
                    return;

                // Each entry is created as an AI character at its X, Y and Z. It then gets its
                // ZIndex and a copy of its event before AddChr assigns a generated id.
                BitmapCharacter chr = _BitmapScreen.DB.GetCharacter(siinfo.ChrID, BitmapCharacter.ChrType.AI,
                    siinfo.X, siinfo.Y, siinfo.Z);
                chr.ZIndex = siinfo.ZIndex;
                chr.Event.Copy(siinfo.ChrEvent);
                AddChr(chr, null);
            }
        }

        /// <summary>
        /// キャラクターを削除します
        /// </summary>
        public void RemoveChr(BitmapCharacter chr)
        {
            _BitmapScreen.Remove(chr);
            ChrHash.Remove(chr.ChrParam.UniqueId);
            // Removing the last non-zero-group character runs DefeatEvent with whatever value it
            // holds at that moment.
            if (chr.ChrParam.GroupID != 0)
            {
                EnemyCount--;
                if (EnemyCount == 0)
                {
                    _BitmapScreen.EventItemController.Exec(DefeatEvent);
                    DefeatEvent = null;
                }
            }
            // Only PlayerCount falls here; AlivePlayerCount keeps its value.
            if (chr is PlayerObj)
            {
                PlayerCount--;
            }
        }

        public void AddBitmapObj(BitmapObj bitmap_obj, string uid)
        {
            _BitmapScreen.Add(bitmap_obj);
            _ObjHash.Add(uid, bitmap_obj);
        }

        public void RemoveBitmapObj(string uid)
        {
            // The object is looked up through the hash, so the screen removal must happen before
            // the hash entry is removed.
            _BitmapScreen.Remove(_ObjHash[uid]);
            _ObjHash.Remove(uid);
        }

        public BitmapObj GetBitmapObj(string uid)
        {
            return _ObjHash[uid];
        }

        /// <summary>
        /// 操作フラグをセットします
        /// </summary>
        public void SetOperation(bool flag)
        {
            // Returns early when the flag is unchanged. A repeated call therefore does not
            // overwrite characters whose IsOperation was changed one by one.
            if (IsOperation == flag)
            {
                return;
            }
            IsOperation = flag;

            for (int i = 0; i < Chrs.Length; i++)
            {
                BitmapCharacter chr = Chrs[i];
                // Inactive characters keep their old value. AddChr copies the current flag to
                // characters added later.
                if (chr.IsActive)
                {
                    chr.IsOperation = flag;
                }
            }
        }

        public void AddEventAreas(EventArea[] event_areas)
        {
            for (int i = 0; i < event_areas.Length; i++)
            {
                // Each incoming area takes the first null slot, and the inner loop stops there.
                for (int ii = 0; ii < EventAreas.Length; ii++)
                {
                    if (EventAreas[ii] == null)
                    {
                        EventAreas[ii] = event_areas[i];
                        break;
                    }
                }
            }
        }

        public void RemoveEventAreas(EventArea[] event_areas)
        {
            for (int i = 0; i < event_areas.Length; i++)
            {
                for (int ii = 0; ii < EventAreas.Length; ii++)
                {
                    // Areas are compared by reference, and every slot holding the same instance is
                    // cleared.
                    if (event_areas[i] == EventAreas[ii])
                    {
                        EventAreas[ii] = null;
                    }
                }
            }
        }




        public void Update()
        {

            // Every ordered pair is visited, so an overlapping pair is pushed twice per call: once
            // as (a, b) and once as (b, a).
            for (int i = 0; i < Chrs.Length; i++)
            {
                BitmapCharacter chr1 = Chrs[i];
                if (!chr1.IsActive)
                {
                    continue;
                }

                for (int ii = 0; ii < Chrs.Length; ii++)
                {
                    BitmapCharacter chr2 = Chrs[ii];
                    if (!chr2.IsActive)
                    {
                        continue;
                    }

                    if (chr1 == chr2)
                    {
                        continue;
                    }

                    // A character with negative Y takes no part in pushing, neither as pusher nor
                    // as pushed.
                    if (chr1.Trans.Y < 0)
                    {
                        continue;
                    }
                    if (chr2.Trans.Y < 0)
                    {
                        continue;
                    }

                    float distance = GetLength(chr1, chr2);
                    // A zero distance would make range / distance divide by zero. The value 0.1
                    // keeps it finite, and the cap below then limits the push to 10.
                    if (distance == 0)
                    {
                        distance = 0.1f;
                    }
                    // range is the integer mean of the two sizes; for example, sizes 30 and 31
                    // give 30.
                    int range = (chr1.ChrParam.Size + chr2.ChrParam.Size) / 2;



                    if (range > distance)
                    {
                        float radian = GetRadian(chr1, chr2);
                        // per grows as the pair gets closer. Range 30 at distance 15 gives 2; at
                        // distance 0.1 it would be 300 but is capped to 10. chr1 then moves per
                        // units away from chr2 along the line between them, and chr2 moves the
                        // same amount the other way.
                        float per = range / distance;
                        if (per > 10)
                        {
                            per = 10;
                        }
                        float per_x = (float)Math.Cos(radian) * per;
                        float per_z = (float)Math.Sin(radian) * per;


                        chr1.Trans.X -= per_x;
                        chr1.Trans.Z -= per_z;
                        chr2.Trans.X += per_x;
                        chr2.Trans.Z += per_z;
                    }
                }
            }

            // An area's event runs only on the pass when a player is inside and the area's IsOver
            // is false. IsOver is then set from this pass, so a player who stays inside does not
            // run the event again.
            for (int i = 0; i < EventAreas.Length; i++)
            {
                EventArea ev = EventAreas[i];
                if (ev == null)
                {
                    continue;
                }
                if (!ev.IsActive)
                {
                    continue;
                }

                bool isover = false;

                for (int ii = 0; ii < Players.Length; ii++)
                {
                    PlayerObj p = Players[ii];
                    if (!p.IsActive)
                    {
                        continue;
                    }
                    // The player's X and Z are truncated to int, and the area's Rect Y axis is
                    // used for Z.
                    if (ev.Rect.Contains(new Point((int)p.Trans.X, (int)p.Trans.Z)))
                    {
                        isover = true;
                        if (ev.IsOver)
                        {
                            break;
                        }
                        // CurrentEventArea already holds this area while Exec runs its event.
                        _BitmapScreen.EventItemController.CurrentEventArea = ev;
                        _BitmapScreen.EventItemController.Exec(ev.EventName);
                        break;
                    }
                }

                ev.IsOver = isover;
            }
        }

        public void Limit()
        {
            for (int i = 0; i < Chrs.Length; i++)
            {
                BitmapCharacter chr = Chrs[i];
                if (!chr.IsActive)
                {
                    continue;
                }

                // Right and Bottom are X + Width and Y + Height, so a rectangle at 0,0 sized 100
                // by 100 allows X and Z up to 100.
                if (chr.Trans.X < LimitRect.Left)
                {
                    chr.Trans.X = LimitRect.Left;
                }
                else if (LimitRect.Right < chr.Trans.X)
                {
                    chr.Trans.X = LimitRect.Right;
                }

                if (chr.Trans.Z < LimitRect.Top)
                {
                    chr.Trans.Z = LimitRect.Top;
                }
                else if (LimitRect.Bottom < chr.Trans.Z)
                {
                    chr.Trans.Z = LimitRect.Bottom;
                }


            }

            // The camera clamp runs after the LimitRect clamp. Where the two rectangles disagree,
            // the camera rectangle decides the final player position.
            if (UsePlayerCameraLimit)
            {
                for (int i = 0; i < Players.Length; i++)
                {
                    PlayerObj player = Players[i];
                    if (!player.IsActive)
                    {
                        continue;
                    }

                    if (player.Trans.X < _BitmapScreen.Camera.Trans.Rect.Left)
                    {
                        player.Trans.X = _BitmapScreen.Camera.Trans.Rect.Left;
                    }
                    else if (_BitmapScreen.Camera.Trans.Rect.Right < player.Trans.X)
                    {
                        player.Trans.X = _BitmapScreen.Camera.Trans.Rect.Right;
                    }

                    if (player.Trans.Z < _BitmapScreen.Camera.Trans.Rect.Top)
                    {
                        player.Trans.Z = _BitmapScreen.Camera.Trans.Rect.Top;
                    }
                    else if (_BitmapScreen.Camera.Trans.Rect.Bottom < player.Trans.Z)
                    {
                        player.Trans.Z = _BitmapScreen.Camera.Trans.Rect.Bottom;
                    }

                }
            }


        }

        /// <summary>
        /// Returns the closest active, living character from a different GroupID, measured on the
        /// X/Z plane. It returns null when none qualifies, and on a tie the earlier one is kept
        /// because the comparison is strict.
        /// </summary>
        public BitmapCharacter GetNearEnemy(BitmapCharacter actor)
        {
            BitmapCharacter near = null;
            float distance = float.MaxValue;
            for (int i = 0; i < Chrs.Length; i++)
            {
                BitmapCharacter chr = Chrs[i];
                if (!chr.IsActive)
                {
                    continue;
                }
                if (actor.ChrParam.GroupID == chr.ChrParam.GroupID)
                {
                    continue;
                }

                if (!chr.isAlive)
                {
                    continue;
                }

                float length = GetLength(actor, chr);

                if (length < distance)
                {
                    near = chr;
                    distance = length;
                }
            }
            return near;
        }

        /// <summary>
        /// Distance ignores Y and is measured on the X/Z plane; for example, (0,0) to (3,4) gives
        /// 5.
        /// </summary>
        public static float GetLength(BitmapObj b1, BitmapObj b2)
        {
            Vector2 v = new Vector2(b2.Trans.X, b2.Trans.Z) - new Vector2(b1.Trans.X, b1.Trans.Z);
            return v.Length();
        }
        public static float GetLength(Transform t1, Transform t2)
        {
            Vector2 v = new Vector2(t2.X, t2.Z) - new Vector2(t1.X, t1.Z);
            return v.Length();
        }
        public static float GetLength(Vector2 p1, Vector2 p2)
        {
            Vector2 v = (p2 - p1);
            return v.Length();
        }

        /// <summary>
        /// Gives the angle from b1 to b2 as Atan2(dz, dx), in radians between -pi and pi.
        /// </summary>
        public static float GetRadian(BitmapCharacter b1, BitmapCharacter b2)
        {
            return (float)Math.Atan2(b2.Trans.Z - b1.Trans.Z, b2.Trans.X - b1.Trans.X);
        }



        /// <summary>
        /// Returns the first character in Chrs order that passes the filters and overlaps
        /// atk_range. Unlike ATK, it has no group filter and keeps only characters whose
        /// ChrParam.IsDamageWait is true.
        /// </summary>
        public BitmapCharacter GetChrInRect(BitmapCharacter actor, Rectangle atk_range,
            float x_pos, float z_pos, int z_area)
        {
            for (int i = 0; i < Chrs.Length; i++)
            {
                BitmapCharacter chr = Chrs[i];
                if (!chr.IsActive)
                {
                    continue;
                }

                if (!chr.IsVisible)
                {
                    continue;
                }

                if (chr == actor)
                {
                    continue;
                }

                if (!chr.ChrParam.IsDamageWait)
                {
                    continue;
                }


                // The target's Z must lie within z_area of z_pos, inclusive. For example, z_pos
                // 100 with z_area 10 accepts Z from 90 to 110.
                if (z_pos < chr.Trans.Z - z_area)
                {

                    continue;
                }

                if (chr.Trans.Z + z_area < z_pos)
                {
                    continue;
                }

                // Overlap is found by testing points: atk_range holds the target's center or one
                // of its corners, or the target rectangle holds one of atk_range's corners.
                // Contains excludes the Right and Bottom edges, so rectangles that only touch at
                // an edge do not count.
                if (atk_range.Contains(chr.Trans.Rect.Center) ||
                    chr.Trans.Rect.Contains(new Point(atk_range.Left, atk_range.Top)) ||
                    chr.Trans.Rect.Contains(new Point(atk_range.Right, atk_range.Top)) ||
                    chr.Trans.Rect.Contains(new Point(atk_range.Left, atk_range.Bottom)) ||
                    chr.Trans.Rect.Contains(new Point(atk_range.Right, atk_range.Bottom)) ||
                    atk_range.Contains(new Point(chr.Trans.Rect.Left, chr.Trans.Rect.Top)) ||
                    atk_range.Contains(new Point(chr.Trans.Rect.Right, chr.Trans.Rect.Top)) ||
                    atk_range.Contains(new Point(chr.Trans.Rect.Left, chr.Trans.Rect.Bottom)) ||
                    atk_range.Contains(new Point(chr.Trans.Rect.Right, chr.Trans.Rect.Bottom)))
                {

                    return chr;
                }
            }
            return null;
        }


        /// <summary>
        /// Hits every qualifying target, not just the first one, and returns true if any Damage
        /// call returned true. A null actor is accepted; then no group filter, attacker tracking or
        /// experience is applied.
        /// </summary>
        public bool ATK(BitmapCharacter actor, Rectangle atk_range,
            float x_pos, float z_pos, int z_area, int atk_value, Vector2 blow_force, int target_wait_frame, string hit_after_effect_key = null)
        {
            bool result = false;

            for (int i = 0; i < Chrs.Length; i++)
            {
                BitmapCharacter chr = Chrs[i];
                if (!chr.IsActive)
                {
                    continue;
                }

                if (!chr.IsVisible)
                {
                    continue;
                }

                if (chr == actor)
                {
                    continue;
                }

                if (actor != null)
                {
                    if (actor.ChrParam.GroupID == chr.ChrParam.GroupID)
                    {
                        continue;
                    }
                }

                if (z_pos < chr.Trans.Z - z_area)
                {

                    continue;
                }

                if (chr.Trans.Z + z_area < z_pos)
                {
                    continue;
                }

                if (atk_range.Contains(chr.Trans.Rect.Center) ||
                    chr.Trans.Rect.Contains(new Point(atk_range.Left, atk_range.Top)) ||
                    chr.Trans.Rect.Contains(new Point(atk_range.Right, atk_range.Top)) ||
                    chr.Trans.Rect.Contains(new Point(atk_range.Left, atk_range.Bottom)) ||
                    chr.Trans.Rect.Contains(new Point(atk_range.Right, atk_range.Bottom)) ||
                    atk_range.Contains(new Point(chr.Trans.Rect.Left, chr.Trans.Rect.Top)) ||
                    atk_range.Contains(new Point(chr.Trans.Rect.Right, chr.Trans.Rect.Top)) ||
                    atk_range.Contains(new Point(chr.Trans.Rect.Left, chr.Trans.Rect.Bottom)) ||
                    atk_range.Contains(new Point(chr.Trans.Rect.Right, chr.Trans.Rect.Bottom)))
                {

                    // isAlive is read before Damage so that experience is given only when this hit
                    // turns a living target into a dead one.
                    bool t_alive = chr.isAlive;

                    if (chr.Damage(atk_value, target_wait_frame, blow_force) == true)
                    {
                        result = true;
                        // The X push points away from x_pos: a target right of x_pos gets
                        // +blow_force.X, otherwise -blow_force.X. This is added to Force besides
                        // passing blow_force to Damage.
                        if (x_pos < chr.Trans.X)
                        {
                            chr.Force.X += blow_force.X;
                        }
                        else
                        {
                            chr.Force.X -= blow_force.X;
                        }


                        if (actor is PlayerObj)
                        {
                            PlayerObj p = (PlayerObj)actor;
                            p.SetAtkTargetChr(chr);
                        }

                        if (actor != null)
                        {
                            // An AIChr that is hit makes the attacker its Target.
                            if (chr is AIChr && actor.ChrParam.GroupID != chr.ChrParam.GroupID)
                            {
                                AIChr ai = (AIChr)chr;
                                ai.Target = actor;
                            }
                            if (!chr.isAlive)
                            {
                                if (t_alive)
                                {
                                    actor.AddExp(chr.ChrParam.Exp, true);
                                }
                            }
                        }

                        if (hit_after_effect_key != null)
                        {
                            // The effect is placed at the target's X and at its Y minus half its
                            // rect height. Each coordinate is moved by Random.Next(-20, 20), which
                            // gives -20 to 19.
                            BitmapEffect be = chr.BitmapScreen.DB.GetBitmapEffect(hit_after_effect_key,
                                chr.Trans.X + RenroZoMain.Random.Next(-20, 20),
                                chr.Trans.Y - chr.Trans.Rect.Height / 2 + RenroZoMain.Random.Next(-20, 20),
                                chr.Trans.Z);
                            if (be != null)
                            {
                                chr.BitmapScreen.Add(be);
                            }
                        }
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Picks up at most one item. The item must be active, still usable, resting at Y 0, and
        /// its Rect must contain the actor's truncated X/Z. An actor with negative Y picks up
        /// nothing.
        /// </summary>
        public bool GetItem(BitmapCharacter actor)
        {
            if (actor.Trans.Y < 0)
            {
                return false;
            }
            for (int i = 0; i < Items.Length; i++)
            {
                DisplayItem di = Items[i];
                if (!di.IsActive)
                {
                    continue;
                }

                if (di.Trans.Y != 0)
                {
                    continue;
                }

                if (!di.IsActiveItem)
                {
                    continue;
                }

                if (di.Trans.Rect.Contains((int)(actor.Trans.X), (int)actor.Trans.Z))
                {
                    di.UseItem(actor);
                    // IsActiveItem is cleared so that the same item cannot be used again while it
                    // is still listed in Items.
                    di.IsActiveItem = false;
                    _BitmapScreen.Remove(di);
                    return true;
                }
            }
            return false;
        }

    }
}
