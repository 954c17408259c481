#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace RenroZo.Menu
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of both input devices, and implements query
    /// properties for high level input actions such as "move up through the menu"
    /// or "pause the game".
    /// </summary>
    public class InputState
    {
        #region Fields

        /// <summary>
        /// XNA supports up to four local players, so every state array holds one slot per
        /// PlayerIndex.
        /// </summary>
        public const int MaxInputs = 4;

        //次のキー状態
        public readonly KeyboardState[] CurrentKeyboardStates;

        //次のパッド状態
        public readonly GamePadState[] CurrentGamePadStates;

        //前のキー状態
        public readonly KeyboardState[] LastKeyboardStates;

        //前のパッド状態
        public readonly GamePadState[] LastGamePadStates;

        //ゲームパッドが接続されているか
        public readonly bool[] GamePadWasConnected;

        //入力情報
        public static InputState Singleton;

        // ボタンが押されたプレイヤー
        public PlayerIndex LastButtonPressPlayer;

        #endregion

        #region Initialization

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InputState()
        {
            // Only one instance may exist, because the constructor publishes itself through the
            // static Singleton; a second construction throws.
            if (Singleton != null)
                throw (new Exception("InputState は既に初期化されています"));

            Singleton = this;

            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 前の状態と次の状態を更新
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Current states must be copied to Last before reading new ones, or press
                // detection would compare a state with itself.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // Keyboard.GetState with a player index is the XNA overload for per-player
                // keyboards; on a PC every index normally sees the same keyboard.
                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // ひとたびゲームパッドが接続されると、このプログラムが終了するまで
                // コントローラを接続していることに確認する
                if (CurrentGamePadStates[i].IsConnected)
                {
                    // The flag is never cleared, so a later disconnect can be noticed as a pad
                    // that was connected and no longer is.
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// Helper for checking if a key is being held down on the keyboard of the
        /// given player. If no player is given, any player's keyboard counts.
        /// </summary>
        public bool IsKeyDown(Keys key, PlayerIndex? controllingPlayer)
        {
            if (controllingPlayer != null)
            {
                PlayerIndex playerIndex = (PlayerIndex)controllingPlayer;
                int i = (int)playerIndex;

                return CurrentKeyboardStates[i].IsKeyDown(key);
            }

            // With no player given, any of the four slots counts.
            return IsKeyDown(key, PlayerIndex.One) ||
                   IsKeyDown(key, PlayerIndex.Two) ||
                   IsKeyDown(key, PlayerIndex.Three) ||
                   IsKeyDown(key, PlayerIndex.Four);
        }

        /// <summary>
        /// Helper for checking if a button is being held down on the gamepad of the
        /// given player. If no player is given, any player's gamepad counts.
        /// </summary>
        public bool IsButtonDown(Buttons button, PlayerIndex? controllingPlayer)
        {
            if (controllingPlayer.HasValue)
            {
                PlayerIndex playerIndex = (PlayerIndex)controllingPlayer;
                int i = (int)playerIndex;

                return CurrentGamePadStates[i].IsButtonDown(button);
            }

            return IsButtonDown(button, PlayerIndex.One) ||
                   IsButtonDown(button, PlayerIndex.Two) ||
                   IsButtonDown(button, PlayerIndex.Three) ||
                   IsButtonDown(button, PlayerIndex.Four);
        }

        /// <summary>
        /// Helper for checking if a key was newly pressed during this update. The controlling
        /// player specifies which keyboard to check; if it is null, any player's keyboard counts.
        /// </summary>
        public bool IsKeyPress(Keys key, PlayerIndex? controllingPlayer = null)
        {
            if (controllingPlayer != null)
            {
                PlayerIndex playerIndex = (PlayerIndex)controllingPlayer;
                // Records the player that was checked, as IsButtonPress does, so a menu chosen
                // with the keyboard hands on that player.
                LastButtonPressPlayer = playerIndex;
                int i = (int)playerIndex;

                // A press is a key that is down now and was up in the previous update, so holding
                // it returns true only on the first frame.
                return (CurrentKeyboardStates[i].IsKeyDown(key) &&
                       (LastKeyboardStates[i].IsKeyUp(key)));
            }
            return IsKeyPress(key, PlayerIndex.One) ||
                   IsKeyPress(key, PlayerIndex.Two) ||
                   IsKeyPress(key, PlayerIndex.Three) ||
                   IsKeyPress(key, PlayerIndex.Four);
        }

        /// <summary>
        /// Helper for checking if a button was newly pressed during this update. 
        /// The controlling player specifies which controller button was pressed from.
        /// </summary>
        public bool IsButtonPress(Buttons button, PlayerIndex? controllingPlayer = null)
        {
            if (controllingPlayer != null)
            {
                PlayerIndex playerIndex = (PlayerIndex)controllingPlayer;
                // Records the player that was checked, not the one that pressed. With a null
                // player the last slot tried is Four unless an earlier one matched.
                LastButtonPressPlayer = playerIndex;
                int i = (int)playerIndex;

                // Needs the previous state, so the first Update after construction compares
                // against default all-up states.
                return (CurrentGamePadStates[i].IsButtonDown(button) &&
                       (LastGamePadStates[i].IsButtonUp(button)));
            }
            return IsButtonPress(button, PlayerIndex.One) ||
                   IsButtonPress(button, PlayerIndex.Two) ||
                   IsButtonPress(button, PlayerIndex.Three) ||
                   IsButtonPress(button, PlayerIndex.Four);
        }

        /// <summary>
        /// Checks for a "menu select" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer = null)
        {
            // Menu select and pause share Start, so one press of Start can trigger both in the
            // same update.
            return IsKeyPress(Keys.Space, controllingPlayer) ||
                   IsKeyPress(Keys.Enter, controllingPlayer) ||
                   IsButtonPress(Buttons.A, controllingPlayer)||
                   IsButtonPress(Buttons.Start,controllingPlayer);
        }

        /// <summary>
        /// Checks for a "menu cancel" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuCancel( PlayerIndex? controllingPlayer = null)
        {
           // Escape and Back also count as pause, so a screen that checks both reacts twice to one
           // press.
           return IsKeyPress(Keys.Escape, controllingPlayer) ||
                  IsButtonPress(Buttons.B, controllingPlayer)||
                  IsButtonPress(Buttons.Back, controllingPlayer);
        }

        /// <summary>
        /// Checks for a "menu up" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            // Thumbstick directions count as buttons, so only crossing the stick threshold
            // registers a new press.
            return IsKeyPress(Keys.Up, controllingPlayer) ||
                   IsButtonPress(Buttons.DPadUp, controllingPlayer)||
                   IsButtonPress(Buttons.LeftThumbstickUp, controllingPlayer);
        }

        /// <summary>
        /// Checks for a "menu down" input action.
        /// The controllingPlayer parameter specifies which player to read input for.
        /// If this is null, it will accept input from any player.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return IsKeyPress(Keys.Down, controllingPlayer) ||
                   IsButtonPress(Buttons.DPadDown, controllingPlayer)||
                   IsButtonPress(Buttons.LeftThumbstickDown, controllingPlayer);
        }

        /// <summary>
        /// 右 入力
        /// </summary>
        /// <param name="controllingPlayer"></param>
        /// <returns></returns>
        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            return IsKeyPress(Keys.Right, controllingPlayer) ||
                   IsButtonPress(Buttons.DPadRight, controllingPlayer)||
                   IsButtonPress(Buttons.LeftThumbstickRight, controllingPlayer);
        }

        /// <summary>
        /// 左入力
        /// </summary>
        /// <param name="controllingPlayer"></param>
        /// <returns></returns>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            return IsKeyPress(Keys.Left, controllingPlayer) ||
                   IsButtonPress(Buttons.DPadLeft, controllingPlayer)||
                   IsButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        /// <summary>
        /// Checks for a "pause the game" input action.
        /// The controllingPlayer parameter specifies which player to read
        /// input for.  If this is null, it will accept input from any player.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            return IsKeyPress(Keys.Escape, controllingPlayer) ||
                   IsButtonPress(Buttons.Back, controllingPlayer) ||
                   IsButtonPress(Buttons.Start, controllingPlayer);
        }

        public GamePadState GetGamePadState(PlayerIndex? controllingPlayer)
        {
            if (controllingPlayer != null)
            {
                PlayerIndex playerIndex = (PlayerIndex)controllingPlayer;
                int player = (int)playerIndex;

                return CurrentGamePadStates[player];
            }

            // With no player given, this reports player one's pad and not "any" pad.
            return CurrentGamePadStates[0];
        }
        #endregion
    }
}
