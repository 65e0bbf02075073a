/*
 * Tracks keyboard state from the main game form's KeyDown and KeyUp events in static fields and
 * forwards each key to that form. Initialize must run once GameForm.Instance exists, because it
 * attaches both handlers. Each press sets a named flag and adds the key to keysDownPrior, and the
 * matching release clears both. Other code can read the flags directly, and ClearAllKeys resets
 * all of this shared state at once.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AIWar.Windows;

namespace AIWar
{
    public sealed class DirectInputWrapper
    {
        /// <summary>
        /// Holds the keys pressed and not yet released, and only key presence matters. Because
        /// Windows repeats KeyDown while a key is held, this set lets ButtonDownFirst fire once per
        /// press.
        /// </summary>
        public static Dictionary<Keys, bool> keysDownPrior = new Dictionary<Keys, bool>();

        /// <summary>
        /// The modifier flags are copied from every key event, so they show the modifier state at
        /// the most recent key event.
        /// </summary>
        public static bool KeyDownAlt = false;
        public static bool KeyDownShift = false;
        public static bool KeyDownControl = false;

        public static bool KeyDownI = false;
        public static bool KeyDownA = false;
        public static bool KeyDownE = false;
        public static bool KeyDownG = false;
        public static bool KeyDownV = false;
        public static bool KeyDownX = false;
        public static bool KeyDownJ = false;
        public static bool KeyDownQ = false;
        public static bool KeyDownUp = false;
        public static bool KeyDownDown = false;
        public static bool KeyDownLeft = false;
        public static bool KeyDownRight = false;

        public static bool KeyDownPgDown = false;
        public static bool KeyDownPgUp = false;

        public static bool KeyDownSpace = false;

        /// <summary>
        /// Calling this more than once attaches each handler again, so every key event would then
        /// be handled several times.
        /// </summary>
        public static void Initialize()
        {
            GameForm.Instance.KeyDown += Instance_KeyDown;
            GameForm.Instance.KeyUp += Instance_KeyUp;
        }

        /// <summary>
        /// When A is held, the first KeyDown calls ButtonDown and ButtonDownFirst and records A.
        /// Repeated KeyDowns then call only ButtonDown, until KeyUp removes A.
        /// </summary>
        public static void Instance_KeyDown(object sender, KeyEventArgs e)
        {
            // While the overlay is active, the key is dropped before any flag, forwarding or
            // keysDownPrior entry happens.
            if (Steamworks.IsOverlayActive)
            {
                return;
            }

            // While one of these dialogs is visible, the key goes only to the form and the named
            // flags stay unchanged. Because keysDownPrior is not updated on this path, a key that
            // was not already recorded gets ButtonDownFirst on each repeat.
            if (SendInGameMessage.Instance.Visible ||
                EditPlanetNotes.Instance.Visible ||
                Settings.Instance.Visible ||
                GameEditPlayers.Instance.Visible)
            {
                GameForm.Instance.ButtonDown(e.KeyCode);
                if (!keysDownPrior.ContainsKey(e.KeyCode))
                    GameForm.Instance.ButtonDownFirst(e.KeyCode);
                return;
            }

            // Keys not listed in the switch set no flag, but they still reach the form and
            // keysDownPrior below.
            KeyDownAlt = e.Alt;
            KeyDownShift = e.Shift;
            KeyDownControl = e.Control;
            switch (e.KeyCode)
            {
                case Keys.I:
                    KeyDownI = true;
                    break;
                case Keys.A:
                    KeyDownA = true;
                    break;
                case Keys.E:
                    KeyDownE = true;
                    break;
                case Keys.G:
                    KeyDownG = true;
                    break;
                case Keys.V:
                    KeyDownV = true;
                    break;
                case Keys.X:
                    KeyDownX = true;
                    break;
                case Keys.J:
                    KeyDownJ = true;
                    break;
                case Keys.Q:
                    KeyDownQ = true;
                    break;
                case Keys.Up:
                    KeyDownUp = true;
                    break;
                case Keys.Down:
                    KeyDownDown = true;
                    break;
                case Keys.Left:
                    KeyDownLeft = true;
                    break;
                case Keys.Right:
                    KeyDownRight = true;
                    break;
                case Keys.PageDown:
                    KeyDownPgDown = true;
                    break;
                case Keys.PageUp:
                    KeyDownPgUp = true;
                    break;
                case Keys.Space:
                    KeyDownSpace = true;
                    break;
            }

            // This check must come before the key is recorded on the next line, or ButtonDownFirst
            // would never fire.
            GameForm.Instance.ButtonDown(e.KeyCode);
            if (!keysDownPrior.ContainsKey(e.KeyCode))
                GameForm.Instance.ButtonDownFirst(e.KeyCode);

            keysDownPrior[e.KeyCode] = true;
        }

        /// <summary>
        /// This handler has no overlay or dialog check, so every release clears its flag and its
        /// keysDownPrior entry.
        /// </summary>
        public static void Instance_KeyUp(object sender, KeyEventArgs e)
        {
            KeyDownAlt = e.Alt;
            KeyDownShift = e.Shift;
            KeyDownControl = e.Control;
            switch (e.KeyCode)
            {
                case Keys.I:
                    KeyDownI = false;
                    break;
                case Keys.A:
                    KeyDownA = false;
                    break;
                case Keys.E:
                    KeyDownE = false;
                    break;
                case Keys.G:
                    KeyDownG = false;
                    break;
                case Keys.V:
                    KeyDownV = false;
                    break;
                case Keys.X:
                    KeyDownX = false;
                    break;
                case Keys.J:
                    KeyDownJ = false;
                    break;
                case Keys.Q:
                    KeyDownQ = false;
                    break;
                case Keys.Up:
                    KeyDownUp = false;
                    break;
                case Keys.Down:
                    KeyDownDown = false;
                    break;
                case Keys.Left:
                    KeyDownLeft = false;
                    break;
                case Keys.Right:
                    KeyDownRight = false;
                    break;
                case Keys.PageDown:
                    KeyDownPgDown = false;
                    break;
                case Keys.PageUp:
                    KeyDownPgUp = false;
                    break;
                case Keys.Space:
                    KeyDownSpace = false;
                    break;
            }
            // Removing the key here makes its next press count as first again, and Remove does
            // nothing if the key was never recorded.
            keysDownPrior.Remove(e.KeyCode);
            GameForm.Instance.ButtonUp(e.KeyCode);
        }

        /// <summary>
        /// Only state is reset here and the form gets no ButtonUp calls. After this, the next
        /// KeyDown of any key, even one still held, triggers ButtonDownFirst.
        /// </summary>
        public static void ClearAllKeys()
        {
            KeyDownAlt = false;
            KeyDownShift = false;
            KeyDownControl = false;

            KeyDownI = false;
            KeyDownA = false;
            KeyDownE = false;
            KeyDownG = false;
            KeyDownV = false;
            KeyDownX = false;
            KeyDownJ = false;
            KeyDownQ = false;
            KeyDownUp = KeyDownDown = KeyDownLeft = KeyDownRight = false;
            KeyDownPgUp = KeyDownPgDown = false;
            KeyDownSpace = false;

            keysDownPrior.Clear();
        }

        /// <summary>
        /// Only the key state is cleared, and the event handlers attached in Initialize stay in
        /// place.
        /// </summary>
        public static void Dispose()
        {
            ClearAllKeys();
        }
    }
}
