#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Selnozo.Source.Utils {
    /// <summary>
    /// Helper for reading input from keyboard and gamepad.
    /// </summary>
    public class InputState {
        #region Fields

        public const int MaxInputs = 4;
        /// <summary>
        /// This is a radius in the stick's unit range. It is compared with the vector length, not
        /// with each axis separately.
        /// </summary>
        public const float DefaultThumbstickSensetivity = 0.3f;

        /// <summary>
        /// Keyboard state for current  update loop
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;

        /// <summary>
        /// Gamepad state for current update loop
        /// </summary>
        public readonly GamePadState[] CurrentGamePadStates;

        /// <summary>
        /// Keyboard state from last update loop
        /// </summary>
        public readonly KeyboardState[] LastKeyboardStates;

        /// <summary>
        /// Gamepad state from last update loop
        /// </summary>
        public readonly GamePadState[] LastGamePadStates;

        /// <summary>
        /// Specifies whether a gamepad was shut off since the last update.
        /// </summary>
        public readonly bool[] GamePadWasDisconnected;

        /// <summary>
        /// The last controlling player that successfully obtained input. <c>null</c>
        /// until any input was obtained.
        /// </summary>
        private PlayerIndex? lastInput = null;

        #endregion
        #region Initialization

        /// <summary>
        /// Each array holds one slot per PlayerIndex and starts with default states, so queries
        /// made before the first Update see nothing pressed.
        /// </summary>
        public InputState() {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasDisconnected = new bool[MaxInputs];
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Capabilities are queried on every call, so a pad swapped between frames is rechecked.
        /// Only the four listed types are refused, and any other type is accepted.
        /// </summary>
        public bool IsCompatibleController(PlayerIndex playerIndex) {
            switch (GamePad.GetCapabilities(playerIndex).GamePadType) {
                case GamePadType.AlternateGuitar:
                case GamePadType.Guitar:
                case GamePadType.DancePad:
                case GamePadType.DrumKit:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Must run once per frame before any query, because every press and repeat test compares
        /// the two snapshots taken here.
        /// </summary>
        public void Update(GameTime gameTime) {
            for (int i = 0; i < MaxInputs; i++) {
                // Current states are copied to the last slots before new ones are read. Reversing
                // the order would make both snapshots equal, and no press would ever be new. On
                // the first call the last states are default values, with every key up and the pad
                // not connected.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState((PlayerIndex) i);
                // GamePadDeadZone.None returns raw stick values, and the thumbstick checks apply
                // their own radial threshold.
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex) i, GamePadDeadZone.None);

                // Keep track of whether a gamepad has been disconnected
                // since the last frame
                if (CurrentGamePadStates[i].IsConnected == false &&
                    LastGamePadStates[i].IsConnected == true) {
                    // The flag is set only on the frame the pad goes from connected to
                    // disconnected. The next update clears it again.
                    GamePadWasDisconnected[i] = true;
                } else {
                    GamePadWasDisconnected[i] = false;
                }
            }
        }

        /// <summary>
        /// Returns true if the given key was just pressed down on the specified player index.
        /// If controllingPlayer is null then the specified Key is checked for all valid inputs.
        /// </summary>
        /// <param name="key">Keyboard key to check</param>
        /// <param name="controllingPlayer">PlayerIndex to check or null for any player</param>
        /// <param name="playerIndex">Out PlayerIndex</param>
        /// <returns>True when key was just pressed down for the controller or it's keyboard's PlayerIndex or null for any player.</returns>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer,
            out PlayerIndex playerIndex) {
            // Keyboard queries skip IsCompatibleController, so they still answer for a player
            // whose pad type is refused.
            if (controllingPlayer.HasValue) {
                // Read input from the specified player
                playerIndex = controllingPlayer.Value;

                // PlayerIndex One to Four convert to 0 to 3, which matches the arrays sized by
                // MaxInputs.
                int i = (int) playerIndex;
                if (CurrentKeyboardStates[i].IsKeyDown(key) &&
                    LastKeyboardStates[i].IsKeyUp(key)) {
                    // this player successfully pressed the button
                    // Assign this to last input
                    lastInput = controllingPlayer.Value;
                    return true;
                } else {
                    // this player did not prss the button
                    return false;
                } // if
            } else {
                // Accept input from any player.
                // Loop for each available player slot
                return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
            } // if
        }

        /// <summary>
        /// Returns true if the given key was still pressed on the specified player index.
        /// If controllingPlayer is null then the specified Key is checked for all valid inputs.
        /// </summary>
        /// <param name="key">Keyboard key to check</param>
        /// <param name="controllingPlayer">PlayerIndex to check or null for any player</param>
        /// <param name="playerIndex">Out PlayerIndex</param>
        /// <returns>True when key was still pressed for the controller or it's keyboard's PlayerIndex or null for any player.</returns>
        public bool IsKeyRepeat(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex) {
            if (controllingPlayer.HasValue) {
                // Read input from the specified player
                playerIndex = controllingPlayer.Value;

                // Repeat is true for every frame after the first one on which the key stays down,
                // never on the frame of the press itself.
                int i = (int) playerIndex;
                if (CurrentKeyboardStates[i].IsKeyDown(key) &&
                    LastKeyboardStates[i].IsKeyDown(key)) {
                    // this player successfully pressed the button
                    // Assign this to last input
                    lastInput = controllingPlayer.Value;
                    return true;
                } else {
                    // this player did not prss the button
                    return false;
                } // if
            } else {
                // Accept input from any player.
                // Loop for each available player slot
                return (IsKeyRepeat(key, PlayerIndex.One, out playerIndex) ||
                        IsKeyRepeat(key, PlayerIndex.Two, out playerIndex) ||
                        IsKeyRepeat(key, PlayerIndex.Three, out playerIndex) ||
                        IsKeyRepeat(key, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Returns a value indicating whether the given button was newly pressed
        /// during the current update step and was pressed for the first time.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
            out PlayerIndex playerIndex) {
            if (controllingPlayer.HasValue) {
                // Read input from the specified player
                playerIndex = controllingPlayer.Value;

                // An unsupported pad type returns false before any state is read, but playerIndex
                // has already been set to the requested player.
                if (!IsCompatibleController(controllingPlayer.Value)) {
                    return false;
                }

                int i = (int) playerIndex;

                bool result = false;

                // Thumbstick directions go through the sector test instead of IsButtonDown, so the
                // raw stick values and DefaultThumbstickSensetivity decide them.
                switch (button) {
                    case Buttons.LeftThumbstickLeft:
                        result = CheckThumbStickSector(ThumbstickSector.Left,
                            CurrentGamePadStates[i].ThumbSticks.Left,
                            LastGamePadStates[i].ThumbSticks.Left);
                        break;
                    case Buttons.LeftThumbstickRight:
                        result = CheckThumbStickSector(ThumbstickSector.Right,
                            CurrentGamePadStates[i].ThumbSticks.Left,
                            LastGamePadStates[i].ThumbSticks.Left);
                        break;
                    case Buttons.LeftThumbstickUp:
                        result = CheckThumbStickSector(ThumbstickSector.Up,
                            CurrentGamePadStates[i].ThumbSticks.Left,
                            LastGamePadStates[i].ThumbSticks.Left);
                        break;
                    case Buttons.LeftThumbstickDown:
                        result = CheckThumbStickSector(ThumbstickSector.Down,
                            CurrentGamePadStates[i].ThumbSticks.Left,
                            LastGamePadStates[i].ThumbSticks.Left);
                        break;
                    case Buttons.RightThumbstickLeft:
                        result = CheckThumbStickSector(ThumbstickSector.Left,
                            CurrentGamePadStates[i].ThumbSticks.Right,
                            LastGamePadStates[i].ThumbSticks.Right);
                        break;
                    case Buttons.RightThumbstickRight:
                        result = CheckThumbStickSector(ThumbstickSector.Right,
                            CurrentGamePadStates[i].ThumbSticks.Right,
                            LastGamePadStates[i].ThumbSticks.Right);
                        break;
                    case Buttons.RightThumbstickUp:
                        result = CheckThumbStickSector(ThumbstickSector.Up,
                            CurrentGamePadStates[i].ThumbSticks.Right,
                            LastGamePadStates[i].ThumbSticks.Right);
                        break;
                    case Buttons.RightThumbstickDown:
                        result = CheckThumbStickSector(ThumbstickSector.Down,
                            CurrentGamePadStates[i].ThumbSticks.Right,
                            LastGamePadStates[i].ThumbSticks.Right);
                        break;
                    default:
                        // A press is new only when the button is down now and was up in the
                        // previous snapshot, so holding it yields true for one frame only.
                        result = (CurrentGamePadStates[i].IsButtonDown(button) &&
                                  LastGamePadStates[i].IsButtonUp(button));
                        break;
                }

                if (result) {
                    // this player successfully pressed the button
                    // Assign this to last input
                    lastInput = controllingPlayer.Value;
                }

                return result;
            } else {
                // Accept input from any player.
                // Loop for each available player slot
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Returns a value indicating whether the given button was still pressed
        /// during the current update step, but was pressed during the last frame.
        /// </summary>
        public bool IsButtonRepeat(Buttons button, PlayerIndex? controllingPlayer,
            out PlayerIndex playerIndex) {
            if (controllingPlayer.HasValue) {
                // Read input from the specified player
                playerIndex = controllingPlayer.Value;

                if (!IsCompatibleController(controllingPlayer.Value)) {
                    return false;
                }

                int i = (int) playerIndex;

                bool result = false;

                switch (button) {
                    case Buttons.LeftThumbstickLeft:
                        result = CheckThumbStickSectorRepeat(ThumbstickSector.Left,
                            CurrentGamePadStates[i].ThumbSticks.Left,
                            LastGamePadStates[i].ThumbSticks.Left);
                        break;
                    case Buttons.LeftThumbstickRight:
                        result = CheckThumbStickSectorRepeat(ThumbstickSector.Right,
                            CurrentGamePadStates[i].ThumbSticks.Left,
                            LastGamePadStates[i].ThumbSticks.Left);
                        break;
                    case Buttons.LeftThumbstickUp:
                        result = CheckThumbStickSectorRepeat(ThumbstickSector.Up,
                            CurrentGamePadStates[i].ThumbSticks.Left,
                            LastGamePadStates[i].ThumbSticks.Left);
                        break;
                    case Buttons.LeftThumbstickDown:
                        result = CheckThumbStickSectorRepeat(ThumbstickSector.Down,
                            CurrentGamePadStates[i].ThumbSticks.Left,
                            LastGamePadStates[i].ThumbSticks.Left);
                        break;
                    case Buttons.RightThumbstickLeft:
                        result = CheckThumbStickSectorRepeat(ThumbstickSector.Left,
                            CurrentGamePadStates[i].ThumbSticks.Right,
                            LastGamePadStates[i].ThumbSticks.Right);
                        break;
                    case Buttons.RightThumbstickRight:
                        result = CheckThumbStickSectorRepeat(ThumbstickSector.Right,
                            CurrentGamePadStates[i].ThumbSticks.Right,
                            LastGamePadStates[i].ThumbSticks.Right);
                        break;
                    case Buttons.RightThumbstickUp:
                        result = CheckThumbStickSectorRepeat(ThumbstickSector.Up,
                            CurrentGamePadStates[i].ThumbSticks.Right,
                            LastGamePadStates[i].ThumbSticks.Right);
                        break;
                    case Buttons.RightThumbstickDown:
                        result = CheckThumbStickSectorRepeat(ThumbstickSector.Down,
                            CurrentGamePadStates[i].ThumbSticks.Right,
                            LastGamePadStates[i].ThumbSticks.Right);
                        break;
                    default:
                        // True from the second held frame on. The frame on which IsNewButtonPress
                        // fires is not counted as a repeat.
                        result = (CurrentGamePadStates[i].IsButtonDown(button) &&
                                  LastGamePadStates[i].IsButtonDown(button));
                        break;
                }
                if (result == true) {
                    lastInput = controllingPlayer.Value;
                }
                return result;
            } else {
                // Accept input from any player.
                // Loop for each available player slot
                return (IsButtonRepeat(button, PlayerIndex.One, out playerIndex) ||
                        IsButtonRepeat(button, PlayerIndex.Two, out playerIndex) ||
                        IsButtonRepeat(button, PlayerIndex.Three, out playerIndex) ||
                        IsButtonRepeat(button, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Checks for menu selection keys on the keyboard as well as A button on game pad.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer,
           out PlayerIndex playerIndex) {
            // The keyboard is tested before the gamepad, so playerIndex names whichever source
            // matched first. With a null player and no match, it ends as Four.
            return (IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex));
        }


        /// <summary>
        /// Checks for menu cancel keys on the keyboard as well as B button on game pad.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer,
            out PlayerIndex playerIndex) {
            // Escape and Back also pause the game in IsPauseGame, so a screen checking both
            // commands sees one press as both.
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Checks for the menu purchase X button on game pad.
        /// </summary>
        public bool IsMenuPurchase(PlayerIndex? controllingPlayer,
            out PlayerIndex playerIndex) {
            return IsNewButtonPress(Buttons.X, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Checks whether the MoveMenuUp command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer) {
            // The new-press check reads only the left stick, while IsMenuUpRepeat also accepts the
            // right stick. A held right stick therefore starts repeating on its second frame
            // without an initial step.
            return (IsNewKeyPress(Keys.Up, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the MoveMenuUp command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMenuUpRepeat(PlayerIndex? controllingPlayer) {
            return (IsKeyRepeat(Keys.Up, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.DPadUp, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.RightThumbstickUp, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.LeftThumbstickUp, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the MoveMenuDown command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer) {
            // As in IsMenuUp, only the left stick gives the first step, while IsMenuDownRepeat
            // also accepts the right stick.
            return (IsNewKeyPress(Keys.Down, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out _));
        }


        /// <summary>
        /// Checks whether the MoveMenuDown command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMenuDownRepeat(PlayerIndex? controllingPlayer) {
            return (IsKeyRepeat(Keys.Down, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.DPadDown, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.RightThumbstickDown, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.LeftThumbstickDown, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the MoveMenuLeft command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMenuLeft(PlayerIndex? controllingPlayer) {
            return (IsNewKeyPress(Keys.Left, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the MoveMenuRight command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMenuRight(PlayerIndex? controllingPlayer) {
            return (IsNewKeyPress(Keys.Right, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the PauseGame command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer) {
            return (IsNewKeyPress(Keys.Escape, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the Continue command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsContinue(PlayerIndex? controllingPlayer) {
            return (IsNewKeyPress(Keys.Enter, controllingPlayer, out _) ||
                    IsNewKeyPress(Keys.Space, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.RightTrigger, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.LeftTrigger, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the Fire command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsFire(PlayerIndex? controllingPlayer) {
            // Keys.Down also drives IsMenuDown, and Enter and Space also drive IsMenuSelect and
            // IsContinue, so one press can satisfy several commands in the same frame.
            return (IsNewKeyPress(Keys.Down, controllingPlayer, out _) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out _) ||
                    IsNewKeyPress(Keys.Space, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.RightTrigger, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the Swap command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsSwap(PlayerIndex? controllingPlayer) {
            // Keys.Up is also read by IsMenuUp, B by IsMenuCancel and LeftTrigger by IsContinue.
            return (IsNewKeyPress(Keys.Up, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.LeftTrigger, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the MoveMarbleLeft command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMoveMarbleLeft(PlayerIndex? controllingPlayer) {
            // Unlike IsMenuLeft, both sticks move the marble, so either stick gives the first step
            // as well as the repeat.
            return (IsNewKeyPress(Keys.Left, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.DPadLeft, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.RightThumbstickLeft, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.LeftThumbstickLeft, controllingPlayer, out _));
        }


        /// <summary>
        /// Checks whether the MoveMarbleLeft command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMoveMarbleLeftRepeat(PlayerIndex? controllingPlayer) {
            return (IsKeyRepeat(Keys.Left, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.DPadLeft, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.RightThumbstickLeft, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.LeftThumbstickLeft, controllingPlayer, out _));
        }


        /// <summary>
        /// Checks whether the MoveMarbleRight command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMoveMarbleRight(PlayerIndex? controllingPlayer) {
            return (IsNewKeyPress(Keys.Right, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.DPadRight, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.RightThumbstickRight, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.LeftThumbstickRight, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the MoveMarbleRight command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsMoveMarbleRightRepeat(PlayerIndex? controllingPlayer) {
            return (IsKeyRepeat(Keys.Right, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.DPadRight, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.RightThumbstickRight, controllingPlayer, out _) ||
                    IsButtonRepeat(Buttons.LeftThumbstickRight, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the ToggleRumble command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsToggleRumble(PlayerIndex? controllingPlayer) {
            return (IsNewKeyPress(Keys.Y, controllingPlayer, out _) ||
                    IsNewButtonPress(Buttons.Y, controllingPlayer, out _));
        }

        /// <summary>
        /// Checks whether the Any key command was triggered by the specified controllers 
        /// or all controllers - if controllingPlayer is null.
        /// </summary>
        public bool IsAnyKey(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex) {
            // Gamepad buttons are tested before keys, so a pad match decides playerIndex first.
            // Only the listed inputs count, and the D-pad, the sticks and all other keys are not
            // checked.
            return (IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.X, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Y, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftTrigger, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.RightTrigger, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.LeftShoulder, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.RightShoulder, controllingPlayer, out playerIndex) ||
                    IsNewButtonPress(Buttons.BigButton, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Left, controllingPlayer, out playerIndex) ||
                    IsNewKeyPress(Keys.Right, controllingPlayer, out playerIndex));
        }

        /// <summary>
        /// Returns true on the first frame the stick is outside the dead zone and inside the
        /// requested sector. There are diagonal sectors too, so a push near 45° between two
        /// directions matches none of the four directions that callers ask for.
        /// </summary>
        private bool CheckThumbStickSector(ThumbstickSector sector, Vector2 thumbstickPosition,
            Vector2 previousThumbstickPosition) {
            float length = thumbstickPosition.Length();

            // Update reads the stick with GamePadDeadZone.None, so this length test is the only
            // dead zone. A stick at (0.2, 0.2) has a length of about 0.28 and counts as centred.
            if (length < DefaultThumbstickSensetivity) {
                return false;
            }

            // Atan2 returns an angle in (-π, π]. Adding 2π and taking the remainder by 2π maps it
            // to [0, 2π), so a stick at (0.5, -0.5) gives -π/4 + 2π = 7π/4 instead of a negative
            // angle.
            float rads = ((float) Math.Atan2(thumbstickPosition.Y, thumbstickPosition.X) + 2 * (float) Math.PI) %
                         (2 * (float) Math.PI);

            // Scaling by 8/(2π) and rounding splits the circle into eight 45° sectors centred on
            // multiples of 45°. For example, π/2 gives 2.0 and 7π/4 gives 7.0. An angle just under
            // 2π rounds to 8, which the % 8 folds back to 0. The cast relies on ThumbstickSector
            // being numbered in this order.
            ThumbstickSector currentSector = (ThumbstickSector) ((int) Math.Round(rads * 8 / (2 * (float) Math.PI)) %
                                                                 8);

            if (sector != currentSector) {
                return false;
            }

            float previousLength = previousThumbstickPosition.Length();
            float previousRads = ((float) Math.Atan2(previousThumbstickPosition.Y, previousThumbstickPosition.X) + 2 * (float) Math.PI) %
                                 (2 * (float) Math.PI);

            ThumbstickSector previousSector = (ThumbstickSector) ((int) Math.Round(previousRads * 8 / (2 * (float) Math.PI)) %
                                                                  8);

            // A new press needs the stick to have been centred or in another sector last frame, so
            // sliding from a neighbouring sector into this one also counts as a fresh press.
            if (previousLength >= DefaultThumbstickSensetivity && previousSector == sector) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the stick was beyond the dead zone in the same sector both this
        /// frame and last frame. It is false on the frame where CheckThumbStickSector is true, so
        /// the two never both hold for the same frame.
        /// </summary>
        private bool CheckThumbStickSectorRepeat(ThumbstickSector sector, Vector2 thumbstickPosition,
            Vector2 previousThumbstickPosition) {
            float length = thumbstickPosition.Length();

            if (length < DefaultThumbstickSensetivity) {
                return false;
            }

            float rads = ((float) Math.Atan2(thumbstickPosition.Y, thumbstickPosition.X) + 2 * (float) Math.PI) %
                         (2 * (float) Math.PI);

            ThumbstickSector currentSector = (ThumbstickSector) ((int) Math.Round(rads * 8 / (2 * (float) Math.PI)) %
                                                                 8);

            if (sector != currentSector) {
                return false;
            }

            float previousLength = previousThumbstickPosition.Length();
            float previousRads = ((float) Math.Atan2(previousThumbstickPosition.Y, previousThumbstickPosition.X) + 2 * (float) Math.PI) %
                                 (2 * (float) Math.PI);

            ThumbstickSector previousSector = (ThumbstickSector) ((int) Math.Round(previousRads * 8 / (2 * (float) Math.PI)) %
                                                                  8);

            // This is the same sector test as CheckThumbStickSector with the outcome inverted, so
            // the two methods split every in-sector frame between them.
            if (previousLength >= DefaultThumbstickSensetivity && previousSector == sector) {
                return true;
            }

            return false;
        }


        #endregion
    }
}
