/*
 * Central content and object-pool hub for the game. Static members hold the shared ContentManager,
 * the texture table keyed by file name, the fonts and the localized string table. Each instance
 * owns a motion cache, a registry of loaded definitions and a QueueData set of pre-built pools.
 * CreateInstance must run first, because nearly every Get method dequeues a pooled object from
 * _QueueData and re-initialises it from a definition. Definitions enter _MemoryManager through the
 * Regist methods, RegstData or SetCurrentStage, and later Get calls look them up by the same key.
 * SetCurrentStage turns a scene description into a StageData, spawning some items at once and
 * slotting the rest by horizontal block.
 */
using System;
using System.Collections.Generic;
using RenroZo.Menu.Screen;
using RenroZo.Scean;
using RenroZo.Event;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Display;
using RenroZo.Skill;
using RenroZo.Animation;
using RenroZo.Display.Item;
using RenroZo.Character;
using RenroZo.Display.Magic;
using RenroZo.LoaderInfo;
using RenroZo.Map;
using Microsoft.Xna.Framework.Content;
using System.Globalization;
using RenroZo.RSEffect.Particle;
using RenroZo.RSEffect;
using RenroZo.Core;

namespace RenroZo.Data
{
    //データを管理する
    public class DataManager
    {
        /// <summary>
        /// Texture table shared by all instances, keyed by the FileName of each ImageItemInfo.
        /// LoadImage fills it, and callers read it directly wherever a texture is needed, so a
        /// missing key throws KeyNotFoundException at the spawn site.
        /// </summary>
        public static Dictionary<string, Texture2D> ImagesResource;
        /// <summary>
        /// Motion cache keyed by asset path. Each value is a MotionList instance taken from the
        /// pool in _QueueData, so the number of distinct cached motions is bounded by that pool's
        /// size (see GetMotion).
        /// </summary>
        private Dictionary<string, MotionList> _MotionListDB;

        public static ContentManager ContentManager;

        /// <summary>
        /// Pool set in use. It stays null until CreateInstance runs, so pooled Get methods,
        /// GetSkill and first-time GetMotion calls fail before then.
        /// </summary>
        private QueueData _QueueData;
        /// <summary>
        /// One key space for every registered definition type: CharacterInfo, WeaponInfo,
        /// DropItemInfo, EffectInstanceParameter, ParticleInfo, TrapInfo and ThrowParameter.
        /// Getters cast with as, so a key registered as another type yields null rather than a cast
        /// error.
        /// </summary>
        private Dictionary<string, object> _MemoryManager;

        public static FontDB Fonts;
        /// <summary>
        /// Localized strings, loaded from str\ja or str\en in Init.
        /// </summary>
        public static Dictionary<string, string> Strings;
        //現在の言語
        public static string Lang{get;private set;}

        public static bool IsFullScreen;

        /// <summary>
        /// Must run before any other member, since every load goes through ContentManager and
        /// LoadImage writes into the ImagesResource created here. Calling it again replaces
        /// ImagesResource with an empty table before the two sets are reloaded.
        /// </summary>
        public static void Init(ContentManager contentManager)
        {
            //コンテントマネージャを保持
            DataManager.ContentManager = contentManager;
            //画像リソースを作成
            DataManager.ImagesResource = new Dictionary<string, Texture2D>();
            //システム用、キャラ用の画像を登録
            DataManager.LoadImage("img\\sys");
            DataManager.LoadImage("img\\chr");

            //フォント用リソースマネージャを作成
            Fonts = new FontDB();

            //言語
            Lang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            // Any culture other than Japanese falls back to English, so Strings comes from one of
            // two tables. For example, a French culture yields fr, which becomes en.
            if (Lang != "ja") Lang = "en";
            Strings = ContentManager.Load<Dictionary<string, string>>("str\\" + Lang);
        }

        /// <summary>
        /// Registers every image in the named asset under its FileName. Dictionary.Add throws
        /// ArgumentException on a name already present, so loading the same set twice, or two sets
        /// that share a file name, fails unless UnLoadImage runs in between.
        /// </summary>
        public static void LoadImage(string key)
        {
            ImageItemInfo[] imageItemInfos = ContentManager.Load<ImageItemInfo[]>(key);
            foreach (var imageItemInfo in imageItemInfos)
            {
                ImagesResource.Add(imageItemInfo.FileName, imageItemInfo.Image);
            }            
        }
        /// <summary>
        /// Loads the same asset list again only to learn its file names, then drops those entries
        /// from ImagesResource. Remove ignores names that are absent. Nothing here disposes or
        /// unloads the textures; only the table entries go.
        /// </summary>
        public static void UnLoadImage(string key)
        {
            ImageItemInfo[] imageItemInfos = ContentManager.Load<ImageItemInfo[]>(key);
            foreach (var imageItemInfo in imageItemInfos)
            {
                ImagesResource.Remove(imageItemInfo.FileName);
            }
        }

        //コンストラクタ
        public DataManager()
        {
            // Both caches start empty, and _QueueData stays null until CreateInstance.
            _MotionListDB = new Dictionary<string, MotionList>();
            _MemoryManager = new Dictionary<string, object>();
        }

        /// <summary>
        /// Forgets the current stage and empties both caches so a new stage can repopulate them.
        /// _QueueData is not touched. MotionList instances stay in their queue and become usable
        /// for new keys, because the cache no longer holds them.
        /// </summary>
        public void UnLoad()
        {
            CurrentStage = null;
            _MotionListDB.Clear();
            _MemoryManager.Clear();
        }

        //スキルを取得
        public SkillList GetSkill(string key)
        {
            // Skills are cached inside the QueueData rather than on this instance, so the cache
            // belongs to whichever QueueData CreateInstance made or received.
            if (_QueueData.SkillList.ContainsKey(key))
            {
                return _QueueData.SkillList[key];
            }
            SkillInfo info = ContentManager.Load<SkillInfo>(key);
            SkillList skill_list = new SkillList();
            skill_list.Init(info);
            _QueueData.SkillList.Add(key, skill_list);
            return skill_list;
        }        
        //モーションをキャッシュから取得
        public MotionList GetMotionFromCash(string key)
        {
            // Cache-only lookup. It throws KeyNotFoundException unless GetMotion has already
            // loaded this key, and it never touches the pool.
            return _MotionListDB[key];
        }
        //モーションを取得
        public MotionList GetMotion(string key)
        {
            // A cached key returns the same instance, so every caller asking for one key receives
            // the one shared MotionList.
            if (_MotionListDB.ContainsKey(key))
            {
                return _MotionListDB[key];
            }
            MotionListInfo info = ContentManager.Load<MotionListInfo>(key);
            // The pool works as a ring. The front instance is taken and put straight back at the
            // end, so instances are handed out in rotation and never leave the queue.
            var motion = _QueueData.MotionList.Dequeue();
            _QueueData.MotionList.Enqueue(motion);
            // If the rotation returns to an instance already bound to another key, every pooled
            // MotionList is in use. Example: with three pooled instances and keys A, B and C
            // cached, a fourth key D draws A's instance again and throws instead of overwriting A.
            // Raising queue_param.MotionList or calling UnLoad makes room.
            if (_MotionListDB.ContainsValue(motion) == true)
            {
                throw new Exception("motion list init 2 count! モーションのインスタンス数を増やしてください");
            }
            // Init runs only after the check, so an instance already bound to a key is never
            // reinitialised under a second key.
            motion.Init(info);
            _MotionListDB.Add(key, motion);
            return motion;
        }
        //キャラクターの登録
        public void RegistCharacter(string key)
        {
            // Registering one key twice throws from Dictionary.Add; SetCurrentStage guards against
            // this with ContainsKey. GetSkill needs _QueueData, so CreateInstance must already
            // have run.
            ChrInfo info = ContentManager.Load<ChrInfo>(key);
            WeaponInfo weapon_info = null;
            // An empty WeaponKey leaves weapon_info null, and InitCharacter uses that null to skip
            // SetWeapon.
            if(info.WeaponKey != "")
            {
                weapon_info = ContentManager.Load<WeaponInfo>(info.WeaponKey);
            }
            // Only the MotionListInfo description is stored here. The MotionList itself is fetched
            // through GetMotion when InitCharacter runs.
            _MemoryManager.Add(key, new CharacterInfo(
                info,
                GetSkill(info.SkillKey),
                ContentManager.Load<MotionListInfo>(info.MotionKey),
                weapon_info,
                info.DropItemList));            
        }
        //キャラクターを取得
        public BitmapCharacter GetCharacter(string key, BitmapCharacter.ChrType type, float x, float y, float z)
        {
            // Suited to the AI branch. The Player branch only stops on a PlayerObj whose index
            // equals the argument, and the indices assigned in _CreateInstance start at 0.
            return GetCharacter(key, type, x, y, z, -1);
        }
        //キャラクターを取得
        public BitmapCharacter GetCharacter(string key, BitmapCharacter.ChrType type, float x, float y, float z, int player_index)
        {
            //キャラクターのタイプを取得
            BitmapCharacter chr;
            switch (type)
            {
                case BitmapCharacter.ChrType.AI:
                    // The AI character leaves the pool and is not re-enqueued here. An empty AIChr
                    // queue makes Dequeue throw InvalidOperationException.
                    chr = _QueueData.AIChr.Dequeue() as AIChr;
                    break;
                case BitmapCharacter.ChrType.Player:
                    // Cycles the PlayerObj queue until the object whose PlayerIndex equals
                    // player_index comes out. Non-matching objects go back to the end. Example:
                    // with queue 0,1,2 and index 1, object 0 is dequeued and re-enqueued, then 1
                    // is taken, leaving 2,0. The loop only ends on a match, so the index must
                    // belong to a PlayerObj still queued.
                    while(true){
                        PlayerObj player_obj = _QueueData.PlayerObj.Dequeue() as PlayerObj;                        
                        if ((int)player_obj.PlayerIndex == player_index)
                        {
                            chr = player_obj;
                            break;
                        }
                        _QueueData.PlayerObj.Enqueue(player_obj);
                    }
                    break;
                // Only the AI and Player types are handled; any other ChrType throws.
                default://ここには来ない
                    throw new Exception("キャラタイプが不正です");
            }
            //座標設定
            chr.Trans.X = x;
            chr.Trans.Y = y;
            chr.Trans.Z = z;
            // Position is set first. InitCharacter then applies the motion, skills and weapon
            // registered for the key.
            InitCharacter(key, chr);
            return chr;
        }
        //キャラクターを初期化
        public void InitCharacter(string key, BitmapCharacter bitmap_chr)
        {
            // The key must have been registered through RegistCharacter. A missing key throws
            // KeyNotFoundException, and a key holding another definition type gives null here.
            CharacterInfo character_info = _MemoryManager[key] as CharacterInfo;
            // Goes through GetMotion, so the first use of a motion key consumes a pooled
            // MotionList, and later uses share the cached one.
            MotionList motion = GetMotion(character_info.ChrInfo.MotionKey);
            bitmap_chr.Init(
                motion.Rect,
                character_info.ChrInfo,
                motion,
                character_info.SkillList);
            if (character_info.WeaponInfo != null)
            {
                // Each armed character draws its own Weapon from the pool without an empty check,
                // so the Weapon pool must hold enough for every armed character spawned.
                bitmap_chr.SetWeapon(GetWeapon(character_info.WeaponInfo));
            }
            if (bitmap_chr is AIChr)
            {
                AIChr ai_chr = bitmap_chr as AIChr;
                // Only AI characters receive the drop list; players skip this step.
                ai_chr.DropItemRandomController.SetDropItemList(character_info.DropItemList);
            }
        }
        public void AddEvent(string key, BitmapScreen screen)
        {
            // An empty key means there are no events, so the method returns before loading
            // anything.
            if (key == "") return;
            EventInfo info = ContentManager.Load<EventInfo>(key);
            foreach (var event_info in info.EventItems)
            {
                EventItem event_data = new EventItem(event_info.EventName);
                // Each EventMethodInfo is copied into a new EventMethod in the same order, so
                // method j of the asset becomes slot j of the EventItem.
                event_data.EventMethods = new EventMethod[event_info.EventMethods.Length];
                for (int j = 0; j < event_info.EventMethods.Length; j++)
                {
                    EventMethodInfo method_info = event_info.EventMethods[j];
                    event_data.EventMethods[j] = new EventMethod(
                    method_info.FunctionName,
                    method_info.EventArgs,
                    method_info.ReturnVarName,
                    method_info.VarIndexList);
                }
                // One EventItem is registered on the screen per entry in the asset.
                screen.EventItemController.Register(event_data);
            }
        }
        /// <summary>
        /// Starts a new QueueData, so every requested pool is built from queue_param. With the
        /// defaults, only the image pools are built.
        /// </summary>
        public void CreateInstance(BitmapScreen screen, QueueInitParameter queue_param, bool is_image = true, bool is_chr = false, bool is_effect = false)
        {
            _QueueData = new QueueData();
            _CreateInstance(screen, queue_param, is_image, is_chr, is_effect);
        }
        /// <summary>
        /// Reuses a QueueData supplied by the caller. When it reports IsInit as true,
        /// _CreateInstance builds no pools and only rebuilds the screen's character and item arrays
        /// before Set and BackUp.
        /// </summary>
        public void CreateInstance(BitmapScreen screen, QueueInitParameter queue_param, bool is_image, bool is_chr, bool is_effect, QueueData queue_data)
        {
            _QueueData = queue_data;
            _CreateInstance(screen, queue_param, is_image, is_chr, is_effect);
        }
        private void _CreateInstance(BitmapScreen screen, QueueInitParameter queue_param, bool is_image, bool is_chr, bool is_effect)
        {
            #region image init
            // Pool sizes come from queue_param, and each pooled object is constructed with the
            // queue it sits in. The MotionList pool built here is the one GetMotion rotates
            // through, so is_image must be set on the first call.
            if (is_image && _QueueData.IsInit==false)
            {
                for (int i = 0; i < queue_param.MotionList; i++)
                    _QueueData.MotionList.Enqueue(new MotionList());
                for (int i = 0; i < queue_param.BitmapImageObj; i++)
                    _QueueData.BitmapImageObj.Enqueue(new BitmapImageObj(_QueueData.BitmapImageObj));
                for (int i = 0; i < queue_param.BitmapAnimationObj; i++)
                    _QueueData.BitmapAnimationObj.Enqueue(new BitmapAnimationObj(_QueueData.BitmapAnimationObj));
                for (int i = 0; i < queue_param.CircleMask; i++)
                    _QueueData.CircleMask.Enqueue(new CircleMask(_QueueData.CircleMask));
                for (int i = 0; i < queue_param.StringDisplay; i++)
                    _QueueData.StringDisplay.Enqueue(new StringDisplay(_QueueData.StringDisplay));
                for (int i = 0; i < queue_param.PartyStatus; i++)
                    _QueueData.PartyStatus.Enqueue(new PartyStatus(_QueueData.PartyStatus));
                for (int i = 0; i < queue_param.StageBonus; i++)
                    _QueueData.StageBonus.Enqueue(new StageBonus(_QueueData.StageBonus));
            }
            #endregion
            #region chr init
            // Unlike the image and effect blocks, this block runs whenever is_chr is set. Pools
            // are filled only while IsInit is false, but the screen's arrays are rebuilt every
            // time from the queues' current contents.
            if (is_chr)
            {
                if (_QueueData.IsInit==false)
                {
                    for (int i = 0; i < queue_param.AIChr; i++)
                        _QueueData.AIChr.Enqueue(new AIChr(_QueueData.AIChr));
                    for (int i = 0; i < queue_param.PlayerObj; i++)
                        _QueueData.PlayerObj.Enqueue(new PlayerObj(_QueueData.PlayerObj));
                    for (int i = 0; i < queue_param.ThrowMagic; i++)
                        _QueueData.ThrowMagic.Enqueue(new ThrowMagic(_QueueData.ThrowMagic));
                    for (int i = 0; i < queue_param.ThrowWeapon; i++)
                        _QueueData.ThrowWeapon.Enqueue(new ThrowWeapon(_QueueData.ThrowWeapon));                    
                    for (int i = 0; i < queue_param.Weapon; i++)
                        _QueueData.Weapon.Enqueue(new Weapon(_QueueData.Weapon));
                    for (int i = 0; i < queue_param.Shadow; i++)
                        _QueueData.Shadow.Enqueue(new Shadow(_QueueData.Shadow));
                    for (int i = 0; i < queue_param.CharacterOperator; i++)
                        _QueueData.CharacterOperator.Enqueue(new CharacterOperator(_QueueData.CharacterOperator));
                    for (int i = 0; i < queue_param.PlayersOperator; i++)
                        _QueueData.PlayersOperator.Enqueue(new PlayersOperator(_QueueData.PlayersOperator));
                    for (int i = 0; i < queue_param.DropItem; i++)
                        _QueueData.DropItem.Enqueue(new DropItem(_QueueData.DropItem));
                    for (int i = 0; i < queue_param.BossHPBar; i++)
                        _QueueData.BossHPBar.Enqueue(new BossHPBar(_QueueData.BossHPBar));
                    for (int i = 0; i < queue_param.Trap; i++)
                        _QueueData.Trap.Enqueue(new Trap(_QueueData.Trap));
                }

                //キャラ登録
                screen.ChrController.Players = new PlayerObj[_QueueData.PlayerObj.Count];
                // Sizes use the queue counts at this moment. Chrs holds players first and AI
                // characters after them. Example: 2 PlayerObj and 5 AIChr give Players of length 2
                // and Chrs of length 7, with players at 0 and 1 and AI at 2 to 6.
                screen.ChrController.Chrs = new BitmapCharacter[_QueueData.PlayerObj.Count + _QueueData.AIChr.Count];
                int j = 0;
                // foreach only reads the queue, so the objects stay pooled. Player indices follow
                // queue order from 0, and these are the indices GetCharacter later searches for.
                foreach (BitmapObj obj in _QueueData.PlayerObj)
                {
                    PlayerObj chr = obj as PlayerObj;
                    chr.SetPlayerIndex(j);
                    chr.IsEntry = false;
                    screen.ChrController.Players[j] = chr;                    
                    screen.ChrController.Chrs[j++] = chr;
                }
                foreach (BitmapObj obj in _QueueData.AIChr)
                {
                    // j continues from the player count, so AI characters fill the slots after the
                    // players.
                    screen.ChrController.Chrs[j++] = obj as BitmapCharacter;
                }

                //itemの登録
                screen.ChrController.Items = new DisplayItem[_QueueData.Weapon.Count + _QueueData.DropItem.Count];
                // Items lists weapons first and drop items after them, each in queue order.
                int k1 = 0;
                foreach (BitmapObj obj in _QueueData.Weapon)
                {
                    screen.ChrController.Items[k1++] = obj as Weapon;
                }
                foreach (BitmapObj obj in _QueueData.DropItem)
                {   
                    screen.ChrController.Items[k1++] = obj as DropItem;
                }
            }
            #endregion
            #region effect init
            // For each of these five effect pools, the matching Get method returns null on an
            // empty queue instead of throwing.
            if (is_effect && _QueueData.IsInit==false)
            {
                for (int i = 0; i < queue_param.BitmapParticle; i++)
                    _QueueData.BitmapParticle.Enqueue(new BitmapParticle(_QueueData.BitmapParticle));
                for (int i = 0; i < queue_param.AnimationParticle; i++)
                    _QueueData.AnimationParticle.Enqueue(new AnimationParticle(_QueueData.AnimationParticle));
                for (int i = 0; i < queue_param.PEmitter; i++)
                    _QueueData.PEmitter.Enqueue(new PEmitter(_QueueData.PEmitter));
                for (int i = 0; i < queue_param.BitmapEffect; i++)
                    _QueueData.BitmapEffect.Enqueue(new BitmapEffect(_QueueData.BitmapEffect));
                for (int i = 0; i < queue_param.BitmapNumberObj; i++)
                    _QueueData.BitmapNumberObj.Enqueue(new BitmapNumberObj(_QueueData.BitmapNumberObj));
            }
            #endregion

            // Both run on every call, including reuse of an already initialised QueueData, and
            // only after the pools and arrays above are complete.
            _QueueData.Set(screen);
            _QueueData.BackUp();
        }

        //ステージを設定
        public void SetCurrentStage(string key, BitmapScreen screen)
        {
            //情報を取得
            SceneInfo info = ContentManager.Load<SceneInfo>(key);

            //画像登録
            foreach (string resource_key in info.ImageResourceKeyList)
            {
                // Each image set named by the scene is added to the shared table. A set already
                // loaded, by Init or by an earlier stage without UnLoadImage, makes LoadImage
                // throw on its first duplicate name.
                LoadImage(resource_key);
            }

            //ステージ作成
            StageData stage_data = new StageData(info);
            //開始地点を設定
            stage_data.StartPos = info.StartPos;
            //イベント登録
            for (int i = 0; i < info.Events.Length; i++)
            {
                string event_key = info.Events[i];
                // Event keys are copied by index into the StageData slot of the same number.
                stage_data.Events[i] = event_key;
            }
            //エリアイベント登録
            for (int i = 0; i < info.EventAreas.Length; i++)
            {
                SceneEventAreaInfo event_info = info.EventAreas[i];
                // Event areas are bucketed into 1280-unit blocks by the X of their rectangle.
                // Example: X = 2600 gives 2600 / 1280 = 2.03, floored to block 2, while X = 1279
                // stays in block 0.
                int block_index_x = (int)Math.Floor(event_info.Rect.X / 1280f);
                bool is_register = false;
                // Takes the first free slot in that block, where a free slot is one whose
                // EventName is null.
                for (int j = 0; j < stage_data.EventAreas[block_index_x].Length; j++)
                {
                    //空き容量がある場合はそこに登録
                    if (stage_data.EventAreas[block_index_x][j].EventName == null)
                    {
                        stage_data.EventAreas[block_index_x][j].Init(event_info.EventName, event_info.Rect);
                        is_register = true;
                        break;
                    }
                }
                // A full block throws. By contrast, full item, character and trap columns below
                // drop the entry without notice.
                if (is_register == false) throw new Exception("空きが見つかりませんでした");
            }
            //物を登録
            for (int i = 0; i < info.SceneItemInfos.Length; i++)
            {
                SceneItemInfo info_si = info.SceneItemInfos[i];
                // Items with a negative XIndex are spawned onto the screen at once from the pool.
                // The rest go into the first empty slot of column XIndex.
                if (info_si.Type == SceneItemType.Image)
                {
                    if (info_si.XIndex < 0)
                    {
                        // The texture is looked up by FileName, so its image set must be among
                        // those loaded above or earlier.
                        BitmapImageObj bio = GetBitmapImageObj(
                            ImagesResource[info_si.FileName],
                            info_si.X, info_si.Y, info_si.Z,
                            info_si.ZIndex, info_si.CameraWeight);
                        screen.Add(bio);
                    }
                    else
                    {
                        for (int j = 0; j < stage_data.SceneItemInfos[info_si.XIndex].Length; j++)
                        {
                            if (stage_data.SceneItemInfos[info_si.XIndex][j] == null)
                            {
                                stage_data.SceneItemInfos[info_si.XIndex][j] = info_si;
                                break;
                            }
                        }
                    }
                }
                else if (info_si.Type == SceneItemType.Chr)
                {
                    // The first appearance of a character ID registers it and warms its motion in
                    // the cache. Later entries with the same ID reuse that registration, which
                    // keeps RegistCharacter from hitting a duplicate key.
                    if (_MemoryManager.ContainsKey(info_si.ChrID) == false)
                    {//初回だけ登録する
                        RegistCharacter(info_si.ChrID);
                        ChrInfo chr_info = DataManager.ContentManager.Load<ChrInfo>(info_si.ChrID);
                        GetMotion(chr_info.MotionKey);
                    }
                    // Characters always go into a column; unlike the other types, they have no
                    // immediate-spawn branch for a negative XIndex.
                    for (int j = 0; j < stage_data.Characters[info_si.XIndex].Length; j++)
                    {
                        if (stage_data.Characters[info_si.XIndex][j] == null)
                        {
                            stage_data.Characters[info_si.XIndex][j] = info_si;
                            break;
                        }
                    }
                }
                else if (info_si.Type == SceneItemType.Motion)
                {
                    if (info_si.XIndex < 0)
                    {
                        // Differs from the image branch only in taking a MotionList through
                        // GetMotion and passing true for is_random_start.
                        BitmapAnimationObj bio = GetBitmapAnimationObj(GetMotion(info_si.FileName),
                            info_si.X, info_si.Y, info_si.Z,
                            info_si.ZIndex, info_si.CameraWeight, true);
                        screen.Add(bio);
                    }
                    else
                    {
                        for (int j = 0; j < stage_data.SceneItemInfos[info_si.XIndex].Length; j++)
                        {
                            if (stage_data.SceneItemInfos[info_si.XIndex][j] == null)
                            {
                                stage_data.SceneItemInfos[info_si.XIndex][j] = info_si;
                                break;
                            }
                        }
                    }
                }
                else if (info_si.Type == SceneItemType.Trap)
                {
                    if (info_si.XIndex < 0)
                    {
                        // GetTrap reads the TrapInfo registered under FileName, so RegistTrap must
                        // have run for it first. The placement fields are then copied from the
                        // scene item.
                        Trap bio = GetTrap(info_si.FileName);
                        bio.Trans.X = info_si.X;
                        bio.Trans.Y = info_si.Y;
                        bio.Trans.Z = info_si.Z;
                        bio.ZIndex = info_si.ZIndex;
                        bio.CameraWeight = info_si.CameraWeight;
                        screen.Add(bio);
                    }
                    else
                    {
                        for (int j = 0; j < stage_data.Traps[info_si.XIndex].Length; j++)
                        {
                            if (stage_data.Traps[info_si.XIndex][j] == null)
                            {
                                stage_data.Traps[info_si.XIndex][j] = info_si;
                                break;
                            }
                        }
                    }
                }
            }

            // Assigned last, so an exception above leaves the previous CurrentStage in place.
            // Images and characters registered before the failure stay loaded.
            CurrentStage = stage_data;
        }

        #region weapon
        //武器を登録
        public void RegistWeapon(string key)
        {
            // Add throws on a key already used by any registered definition, not only by weapons.
            WeaponInfo weapon_info = ContentManager.Load<WeaponInfo>(key);
            _MemoryManager.Add(key, weapon_info);
        }
        //武器取得
        public Weapon GetWeapon(string key)
        {
            // The registered value is cast with as, so a key holding another definition type
            // passes null to the overload below.
            return GetWeapon(_MemoryManager[key] as WeaponInfo);
        }
        //武器取得
        public Weapon GetWeapon(WeaponInfo weapon_info)
        {
            // No empty check: an exhausted Weapon pool makes Dequeue throw
            // InvalidOperationException.
            Weapon weapon = _QueueData.Weapon.Dequeue() as Weapon;            
            // SkillList.GetIndex turns the skill name into a SkillType. The texture must already
            // be in ImagesResource under ImageKey.
            weapon.Init(
                (SkillList.SkillType)SkillList.GetIndex(weapon_info.SkillName),
                ImagesResource[weapon_info.ImageKey],
                weapon_info.HP,
                weapon_info.Damage,
                weapon_info.ThrowForce,
                weapon_info.BlowForce,
                weapon_info.ImageList,
                weapon_info.AttachList,
                weapon_info.TargetWaitFrame,
                weapon_info.Rect,
                weapon_info.SoundKey_HitAfter,
                weapon_info.HitAfterEffectKey,
                weapon_info.ResourceKey,
                weapon_info.SoundKey_Use,
                weapon_info.SoundKey_LandAfter);
            return weapon;
        }
        #endregion

        #region drop item
        //ドロップアイテムを登録
        public void RegistDropItem(string key)
        {
            // Registration only stores the definition; no pooled object is taken until
            // GetDropItem.
            DropItemInfo DropItem_info = ContentManager.Load<DropItemInfo>(key);
            _MemoryManager.Add(key, DropItem_info);            
            
        }
        //本uiの推移画面を取得
        public PartyStatus GetPartyStatus(PlayerObj[] players, int player_count)
        {
            // Dequeues without a count check, so an empty pool throws. The player array and count
            // go straight to Init.
            PartyStatus ps = _QueueData.PartyStatus.Dequeue() as PartyStatus;
            ps.Init(players, player_count);
            return ps;
        }
        //本uiの推移画面を取得
        public StageBonus GetStageBonus(PlayerObj[] players, int player_count, int exp)
        {
            // Same pattern as GetPartyStatus, with exp passed through to Init.
            StageBonus dm = _QueueData.StageBonus.Dequeue() as StageBonus;
            dm.Init(players, player_count, exp);
            return dm;
        }
        //ドロップアイテム取得
        public DropItem GetDropItem(string key)
        {
            return GetDropItem(_MemoryManager[key] as DropItemInfo);
        }
        //ドロップアイテム取得
        public DropItem GetDropItem(DropItemInfo DropItem_info)
        {
            // No empty check on the DropItem pool.
            DropItem DropItem = _QueueData.DropItem.Dequeue() as DropItem;
            EffectInstanceParameter eff_parameter=null;
            // An empty Effect string means no effect. Otherwise the name must have been registered
            // with RegistBitmapEffect, because it is read from _MemoryManager and cast to
            // EffectInstanceParameter.
            if (DropItem_info.Effect != "")
            {
                eff_parameter = _MemoryManager[DropItem_info.Effect] as EffectInstanceParameter;
            }
            DropItem.Init(
                ImagesResource[DropItem_info.ImageKey],
                DropItem_info.Rect,
                DropItem_info.HP,
                DropItem_info.MP,
                DropItem_info.Exp,
                DropItem_info.Atk,
                eff_parameter,
                DropItem_info.SoundKey_Use,
                DropItem_info.SoundKey_LandAfter);
            return DropItem;
        }
        #endregion

        //投擲物を取得
        public AtkThrowObj GetAtkThrowObj(ThrowParameter throw_parameter, BitmapCharacter actor, int atk_value)
        {
            PEmitter pEmitter = null;
            if (throw_parameter.Particle != null)
            {
                // The emitter stays null either when the parameter names no particle or when the
                // PEmitter pool is empty.
                pEmitter = GetPEmitter(throw_parameter.Particle);
            }

            // The ThrowMagic pool has no empty check.
            ThrowMagic atk_throw_object = _QueueData.ThrowMagic.Dequeue() as ThrowMagic;
            // Damage adds the thrower's attack to the parameter's base; for example, Damage 10
            // with atk_value 5 gives 15. Rotation speed is drawn per throw between RotSpeed.X and
            // RotSpeed.Y. A motion is attached only when MotionKey is set.
            atk_throw_object.Init(actor,
                ImagesResource[throw_parameter.ImageKey],
                throw_parameter.Damage + atk_value,
                throw_parameter.ThrowForce,
                throw_parameter.BlowForce,
                RenroZoMain.Random.Next(throw_parameter.RotSpeed.X, throw_parameter.RotSpeed.Y),
                throw_parameter.TargetWaitFrame,
                throw_parameter.OffsetY,
                throw_parameter.UseShadow,
                pEmitter,
                throw_parameter.HitAfter,
                throw_parameter.LandAfter,
                throw_parameter.Friction,
                throw_parameter.Gravity,
                throw_parameter.Life,
                throw_parameter.HitAfterSoundKey,
                throw_parameter.HitAfterEffectKey,
                throw_parameter.MotionKey != null ? GetMotion(throw_parameter.MotionKey) : null,
                throw_parameter.IdleSoundTick,
                throw_parameter.IdleSoundKey,
                throw_parameter.IsMoveForDir);            
            return atk_throw_object;
        }

        //数値表示取得
        public BitmapNumberObj GetBitmapNumberObj(int number, float x, float z)
        {
            // Number displays are optional. An empty pool yields null, and callers must check for
            // it.
            if (_QueueData.BitmapNumberObj.Count == 0)
            {
                return null;
            }
            BitmapNumberObj num=_QueueData.BitmapNumberObj.Dequeue() as BitmapNumberObj;
            num.Init(number, x, z);
            return num;
        }

        //エフェクトを登録
        public void RegistBitmapEffect(string key)
        {
            // Stored as a prepared EffectInstanceParameter, so GetBitmapEffect and GetDropItem can
            // use it without reloading the asset.
            _MemoryManager.Add(key, new EffectInstanceParameter(DataManager.ContentManager.Load<EffectInfo>(key)));
        }
        public BitmapEffect GetBitmapEffect(string key, float x, float y, float z)
        {
            return GetBitmapEffect(_MemoryManager[key] as EffectInstanceParameter, x, y, z);
        }
        public BitmapEffect GetBitmapEffect(EffectInstanceParameter eff_parameter, float x, float y, float z)
        {
            // Checked before an emitter is drawn, so an empty effect pool costs no emitter.
            if (_QueueData.BitmapEffect.Count == 0)
            {
                return null;
            }
            BitmapEffect eff = _QueueData.BitmapEffect.Dequeue() as BitmapEffect;
            PEmitter pEmitter = null;
            if (eff_parameter.Particle != null)
            {
                pEmitter = GetPEmitter(eff_parameter.Particle);
            }
            // The motion comes through GetMotion and may consume a pooled MotionList on first use.
            eff.Init(GetMotion(eff_parameter.Motion),
                pEmitter,
                eff_parameter.Life,
                x, y, z, eff_parameter.ZIndex, eff_parameter.CameraWeight);
            return eff;
        }

        //パーティクルエミッタを登録
        public void RegistPEmitter(string key)
        {
            // Stores the raw ParticleInfo; life randomisation happens per emitter in GetPEmitter.
            _MemoryManager.Add(key, ContentManager.Load<ParticleInfo>(key));
        }
        public PEmitter GetPEmitter(string key)
        {
            return GetPEmitter(_MemoryManager[key] as ParticleInfo);
        }
        public PEmitter GetPEmitter(ParticleInfo particle_info)
        {            
            if (_QueueData.PEmitter.Count == 0)
            {
                return null;
            }
            PEmitter p = _QueueData.PEmitter.Dequeue() as PEmitter;
            // Each emitter gets its own life: the base Life plus a truncated random share of
            // LifeRandom. Example: Life 60, LifeRandom 20 and a draw of 0.5 give 60 + (int)10.0 =
            // 70.
            int life = particle_info.Life + (int)(RenroZoMain.Random.NextDouble() * particle_info.LifeRandom);
            // RenderType is stored as a number and cast to the enum. Only the BitmapObj and
            // BitmapAnimationObj cases are handled, and both pass the same remaining parameters.
            switch ((ParticleInfo.ParticleRenderType)particle_info.RenderType)
            {
                case ParticleInfo.ParticleRenderType.BitmapObj:
                    // Here RenderObjectKey names a texture in ImagesResource. In the animation
                    // case below, the same field names a motion asset loaded through GetMotion.
                    p.Init(ImagesResource[particle_info.RenderObjectKey],
                        particle_info.ZIndex, particle_info.CameraWeight,
                        particle_info.BaseParameter,
                        particle_info.RandomParameter,
                        life, particle_info.OutPutStart, particle_info.OutPutEnd, particle_info.Width, particle_info.Height);
                    break;
                case ParticleInfo.ParticleRenderType.BitmapAnimationObj:
                    p.Init(
                        GetMotion(particle_info.RenderObjectKey),
                        particle_info.ZIndex, particle_info.CameraWeight,
                        particle_info.BaseParameter,
                        particle_info.RandomParameter,
                        life, particle_info.OutPutStart, particle_info.OutPutEnd, particle_info.Width, particle_info.Height);
                    break;
                default:
                    throw new Exception("RenderType Unknown = " + particle_info.RenderType);
            }
            return p;
        }

        //マップデータを取得
        public MapData GetMapData(string key)
        {            
            // Loaded on each call and not stored by this class.
            return DataManager.ContentManager.Load<MapData>(key);
        }

        //画像ビットマップを取得する
        public BitmapImageObj GetBitmapImageObj(Texture2D texture2D, int x, int y, int z, int z_index, float camera_weight = 0f)
        {
            // Drawn without an empty check; camera_weight defaults to 0.
            BitmapImageObj bio = _QueueData.BitmapImageObj.Dequeue() as BitmapImageObj;
            bio.Init(
                texture2D,
                x, y, z, z_index, camera_weight);
            return bio;
        }
        //画像ビットマップを取得する
        public BitmapAnimationObj GetBitmapAnimationObj(MotionList motion_list, int x, int y, int z, int z_index, float camera_weight = 0f, bool is_random_start = false)
        {
            // This overload sets x, y and z. The overload below takes no position.
            BitmapAnimationObj bio = _QueueData.BitmapAnimationObj.Dequeue() as BitmapAnimationObj;
            bio.Init(
                motion_list,
                x, y, z, z_index, camera_weight, is_random_start);
            return bio;
        }
        //画像ビットマップを取得する
        public BitmapAnimationObj GetBitmapAnimationObj(MotionList motion_list, int z_index, float camera_weight, bool is_random_start = false)
        {
            BitmapAnimationObj bio = _QueueData.BitmapAnimationObj.Dequeue() as BitmapAnimationObj;
            bio.Init(
                motion_list,
                z_index, camera_weight, is_random_start);
            return bio;
        }

        //影を取得
        public Shadow GetShadow(BitmapObj target, float size, int z_index)
        {
            // The shadow texture must be in ImagesResource under StringDB.sys_shadow.
            Shadow shadow = _QueueData.Shadow.Dequeue() as Shadow;
            shadow.Init(target, size, z_index, ImagesResource[StringDB.sys_shadow]);
            return shadow;
        }

        //パーティクルを取得
        public BitmapParticle GetBitmapParticle(Texture2D image, ParticleParameter base_parameter, ParticleParameter random_parameter, float x, float y, float z, int z_index, float camera_weight)
        {
            // Returns null on an empty pool, and callers must handle that.
            if (_QueueData.BitmapParticle.Count == 0)
            {
                return null;
            }
            BitmapParticle p = _QueueData.BitmapParticle.Dequeue() as BitmapParticle;
            p.Init(
                base_parameter,
                random_parameter,
                image,
                x, y, z, z_index,camera_weight);
            return p;
        }
        //パーティクルを取得
        public AnimationParticle GetAnimationParticle(MotionList motion_list, ParticleParameter base_parameter, ParticleParameter random_parameter, float x, float y, float z, int z_index, float camera_weight)
        {
            // Same null-on-empty rule as GetBitmapParticle, but it takes a MotionList instead of a
            // texture.
            if (_QueueData.AnimationParticle.Count == 0)
            {
                return null;
            }
            AnimationParticle p = _QueueData.AnimationParticle.Dequeue() as AnimationParticle;
            p.Init(
                base_parameter,
                random_parameter,
                motion_list,                
                x, y, z, z_index, camera_weight);
            return p;
        }

        //投擲武器を取得
        public ThrowWeapon GetThrowWeapon(Weapon weapon, BitmapCharacter actor, Texture2D Image, int atk_value, Vector2 throw_force, Vector2 blow_force, int rot_speed, int target_wait_frame, string hit_after_sound_key, string hit_after_effect_key)
        {
            // No empty check. Every throw value comes from the caller rather than from a
            // registered definition.
            ThrowWeapon throw_weapon = _QueueData.ThrowWeapon.Dequeue() as ThrowWeapon;
            throw_weapon.Init(
                weapon,
                actor,
                Image,
                atk_value,
                throw_force,
                blow_force,
                rot_speed,
                target_wait_frame,
                hit_after_sound_key,
                hit_after_effect_key);
            return throw_weapon;
        }
        internal CharacterOperator GetCharacterOperator(BitmapCharacter target, Vector2 vector2)
        {
            // No empty check, unlike GetPlayersOperator below, which returns null when its pool is
            // empty.
            CharacterOperator target_operator = _QueueData.CharacterOperator.Dequeue() as CharacterOperator;
            target_operator.Init(target, vector2);
            return target_operator;
        }
        internal PlayersOperator GetPlayersOperator(Vector2 vector2)
        {
            if (_QueueData.PlayersOperator.Count == 0)
            {
                return null;
            }
            PlayersOperator target_operator = _QueueData.PlayersOperator.Dequeue() as PlayersOperator;
            target_operator.Init(vector2);
            return target_operator;
        }

        internal BossHPBar GetBossHPBar(BitmapCharacter target, float pos_x, float pos_y)
        {            
            // BossHPBar, CircleMask and StringDisplay are drawn without count checks, so an empty
            // pool in any of them throws InvalidOperationException.
            BossHPBar hp_bar = _QueueData.BossHPBar.Dequeue() as BossHPBar;
            hp_bar.Init(target, pos_x, pos_y);
            return hp_bar;
        }
        internal CircleMask GetCircleMask(Vector2 pos, bool is_out)
        {
            CircleMask cm = _QueueData.CircleMask.Dequeue() as CircleMask;
            cm.Init(pos, is_out);
            return cm;
        }
        internal StringDisplay GetStringDisplay(SpriteFont font, string text, int time, StringDisplay.Align align, Vector2 offset, StringDisplay.Styles style, Color font_color)
        {
            StringDisplay sd = _QueueData.StringDisplay.Dequeue() as StringDisplay;
            sd.Init(font, text, time, align, offset, style, font_color);            
            return sd;
        }

        /// <summary>
        /// Needs _QueueData, because the final GetMotion may draw a pooled MotionList. Registering
        /// a trap key twice throws from Add.
        /// </summary>
        public void RegistTrap(string key)
        {
            TrapInfo info = DataManager.ContentManager.Load<TrapInfo>(key);            
            _MemoryManager.Add(key, info);
            // A trap with a throw key also registers that throw parameter under the throw key; two
            // traps sharing one throw key share that entry.
            // The motion is loaded up front so it is cached before the trap spawns.
            if (info.ThrowKey != null)
            {
                ThrowParameter param = new ThrowParameter(DataManager.ContentManager.Load<ThrowInfo>(info.ThrowKey));
                _MemoryManager[info.ThrowKey] = param;
            }
            GetMotion(info.Motion);//先に登録
        }
        public Trap GetTrap(string key)
        {
            // Requires a prior RegistTrap. The ThrowParameter is read under the trap's ThrowKey,
            // the entry RegistTrap wrote with an indexer.
            TrapInfo info = _MemoryManager[key] as TrapInfo;
            Trap trap = _QueueData.Trap.Dequeue() as Trap;
            ThrowParameter param=null;
            if (info.ThrowKey != null)
            {
                 param = _MemoryManager[info.ThrowKey] as ThrowParameter;
            }
            trap.Init(GetMotion(info.Motion),
                info.ZIndex,
                info.CameraWeight,
                info.AtkRange,
                info.AtkValue,
                info.BlowForce,
                info.TargetWaitFrame,
                info.HitEffectKey,
                info.HitAfterSoundKey,
                info.Speed,
                info.SpeedAdd,
                info.ShowTimer,
                info.MoveTimer,
                info.RemoveTimer,
                info.ShowSoundKey,
                info.IsShadow,
                param);

            return trap;
        }
        public void ReturnQueueData()
        {
            // Delegates to ResetData on the pool set in use; the motion cache and the registry are
            // left as they are.
            _QueueData.ResetData();
        }

        //データを登録
        public void RegstData(string path)
        {
            // Dispatches each entry by type to the matching Regist method. Motion entries are
            // warmed in the cache through GetMotion, and any other type is skipped.
            var list = ContentManager.Load<List<RegisterItemInfo>>(path);
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                // Every case except Motion adds to the one registry, so a list naming a key
                // already registered throws. Motion entries need the MotionList pool, so
                // CreateInstance with images must come first.
                switch ((RegisterItemInfo.Types)item.Type)
                {
                    case RegisterItemInfo.Types.PEmitter:
                        RegistPEmitter(item.Path);
                        break;
                    case RegisterItemInfo.Types.BitmapEffect:
                        RegistBitmapEffect(item.Path);
                        break;
                    case RegisterItemInfo.Types.Weapon:
                        RegistWeapon(item.Path);
                        break;
                    case RegisterItemInfo.Types.Item:
                        RegistDropItem(item.Path);
                        break;
                    case RegisterItemInfo.Types.Motion:
                        GetMotion(item.Path);
                        break;
                    default:
                        continue;
                }
            }
        }

        //開始シーン
        public static string StartScene = "scene\\start";
        //開始画面メニュー シーン
        public static string StartScreen = "StartCreditScreen";
        //現在のステージ
        public StageData CurrentStage;
    }
}
