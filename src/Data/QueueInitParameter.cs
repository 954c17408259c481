/*
 * Bundles one integer per object kind into a value type and offers two ready-made presets, one for
 * the game scene and one for the map editor. Screens build one of these, set only the kinds they
 * use, and pass it to DB.CreateInstance. Any field that is not set keeps the default 0.
 */
namespace RenroZo.Data
{
    /// <summary>
    /// キューの初期化パラメータ
    /// </summary>
    public struct QueueInitParameter
    {
        public int BitmapImageObj;
        public int BitmapAnimationObj;
        public int CircleMask;
        public int StringDisplay;
        public int AIChr;
        public int PlayerObj;
        public int ThrowMagic;
        public int ThrowWeapon;
        public int Weapon;
        public int Shadow;
        public int CharacterOperator;
        public int PlayersOperator;
        public int DropItem;
        public int BossHPBar;
        public int Trap;
        public int BitmapParticle;
        public int AnimationParticle;
        public int PEmitter;
        public int BitmapEffect;
        public int BitmapNumberObj;
        public int MotionList;
        public int SkillList;
        public int PartyStatus;
        public int StageBonus;

        /// <summary>
        /// ゲームシーン用
        /// </summary>
        public static QueueInitParameter Game
        {
            // A new value is built on every read. Because this is a struct, the caller gets its
            // own copy, and changing it never alters what later reads return. PartyStatus is not
            // set here, so it stays 0.
            get
            {
                return new QueueInitParameter()
                {
                    MotionList = 50,
                    BitmapImageObj = 160,
                    BitmapAnimationObj = 40,
                    CircleMask = 2,
                    StringDisplay = 1,
                    SkillList = 4,
                    AIChr = 32,
                    PlayerObj = 4,
                    ThrowMagic = 100,
                    ThrowWeapon = 32,
                    Weapon = 32,
                    Shadow = 50,
                    CharacterOperator = 4,
                    PlayersOperator = 1,
                    DropItem = 16,
                    BossHPBar = 3,
                    Trap = 20,
                    BitmapParticle = 128,
                    AnimationParticle = 64,
                    PEmitter = 8,
                    BitmapEffect = 16,
                    BitmapNumberObj = 16,
                    StageBonus = 1,
                };
            }
        }

        /// <summary>
        /// マップエディタ用
        /// </summary>
        public static QueueInitParameter MapEditer
        {
            // Unlike Game, this leaves StringDisplay, PlayersOperator, StageBonus and PartyStatus
            // at 0 and sets CircleMask to 0. It raises AIChr and Shadow to 128 and lowers
            // MotionList to 32, BitmapImageObj to 128, ThrowMagic to 32 and Trap to 16.
            get
            {
                return new QueueInitParameter()
                {
                    MotionList = 32,
                    BitmapImageObj = 128,
                    BitmapAnimationObj = 40,
                    CircleMask = 0,
                    SkillList = 4,
                    AIChr = 128,
                    PlayerObj = 4,
                    ThrowMagic = 32,
                    ThrowWeapon = 32,
                    Weapon = 32,
                    Shadow = 128,
                    CharacterOperator = 4,
                    DropItem = 16,
                    Trap=16,
                    BossHPBar = 3,
                    BitmapParticle = 128,
                    AnimationParticle = 64,
                    PEmitter = 8,
                    BitmapEffect = 16,
                    BitmapNumberObj = 16,
                };
            }
        }
    }
}
