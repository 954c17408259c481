/*
 * Holds asset keys as static strings for sound effects, background music, effects, an item and a
 * motion, plus a few bare names, all assigned by Init. Every field stays null until Init runs, so
 * Init must be called before any key is read. The struct has no instance state.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;

namespace RenroZo.Data
{
    public struct StringDB
    {
        /// <summary>
        /// The only key written as a file path, with a leading forward slash and an extension; the
        /// other keys use backslash folders and no extension.
        /// </summary>
        public static string sys_shadow;

        public static string sound_effect_gun20_a;
        public static string sound_effect_gun21;
        public static string sound_effect_hit32_d;
        public static string sound_effect_byoro01_a;
        public static string sound_effect_hit11;
        public static string sound_effect_gun19;
        public static string sound_effect_don20;
        public static string sound_effect_poyoro12_loop;
        public static string sound_effect_eco03;
        public static string sound_effect_cursor29;
        public static string sound_effect_cursor31;
        public static string sound_effect_cursor33;

        public static string sound_bgm_chr_select;
        public static string sound_bgm_opening;
        public static string sound_bgm_map;
        /// <summary>
        /// Declared with the music keys but assigned after them in Init, using the same
        /// sound\effect form as the other effect sounds.
        /// </summary>
        public static string sound_effect_tm2_swing005;

        public static string effect_blow_hit;
        public static string effect_charge_p;
        public static string effect_rush_p;
        public static string effect_bomb_big;
        public static string effect_bomb;
        public static string effect_soul_p;

        public static string effect_level_up;
        public static string effect_bonus_level_up;
        public static string effect_bonus_skill_up;

        public static string item_substitution;

        public static string rush;

        public static string defeat_player;

        public static string buki_r;

        public static string hd_access_mot;

        /// <summary>
        /// Assigns every field; calling it again writes the same values.
        /// </summary>
        public static void Init()
        {
            sys_shadow = @"/sys/shadow.png";

            sound_effect_gun20_a = @"sound\effect\gun20_a";
            sound_effect_gun21 = @"sound\effect\gun21";
            sound_effect_hit32_d = @"sound\effect\hit32_d";
            sound_effect_byoro01_a = @"sound\effect\byoro01_a";
            sound_effect_hit11 = @"sound\effect\hit11";
            sound_effect_gun19 = @"sound\effect\gun19";
            sound_effect_don20 = @"sound\effect\don20";
            sound_effect_poyoro12_loop = @"sound\effect\poyoro12_loop";
            sound_effect_eco03 = @"sound\effect\eco03";
            sound_effect_cursor29 = @"sound\effect\cursor29";
            sound_effect_cursor31 = @"sound\effect\cursor31";
            sound_effect_cursor33 = @"sound\effect\cursor33";

            sound_bgm_chr_select = @"sound\bgm\chr_select";
            sound_bgm_opening = @"sound\bgm\opening";
            sound_bgm_map = @"sound\bgm\map";

            sound_effect_tm2_swing005 = @"sound\effect\tm2_swing005";

            effect_blow_hit = @"effect\blow_hit";
            effect_charge_p = @"effect\charge_p";
            effect_rush_p = @"effect\rush_p";
            effect_bomb_big = @"effect\bomb_big";
            effect_bomb = @"effect\bomb";
            effect_soul_p = @"effect\soul_p";

            effect_level_up = @"effect\level_up";
            effect_bonus_level_up = @"effect\bonus_level_up";
            effect_bonus_skill_up = @"effect\bonus_skill_up";

            item_substitution = @"item\substitution";

            // This and the next two keys are bare names with no folder part.
            rush = "rush";

            defeat_player = "defeat_player";

            buki_r = "buki_r";

            // The motion key sits under mot\game, apart from the sound and effect folders.
            hd_access_mot= @"mot\game\hd_access";
        }
    }
}
