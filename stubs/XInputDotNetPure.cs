// Stand-in for the XInputDotNetPure gamepad driver: four pads whose state the host sets, each
// keeping the motor values the game last asked for.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public enum ButtonState { Pressed, Released }

    public struct GamePadButtons
    {
        public ButtonState A, B, Back;
    }

    public struct GamePadThumbSticks
    {
        public StickValue Left, Right;

        public struct StickValue
        {
            public float X, Y;
        }
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadThumbSticks ThumbSticks;
    }

    public static class GamePad
    {
        static GamePadState[] states;
        static (float left, float right)[] motors;

        static GamePad() => Reset();

        /// <summary>
        /// Every pad disconnected, released, centred and still.
        /// </summary>
        public static void Reset()
        {
            states = new GamePadState[4];
            motors = new (float, float)[4];
            for (int i = 0; i != states.Length; i++)
                states[i].Buttons = new GamePadButtons { A = ButtonState.Released, B = ButtonState.Released, Back = ButtonState.Released };
        }

        /// <summary>
        /// Returns the state the host last set through SetState or Reset instead of reading a
        /// device, unlike the driver.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex) => states[(int)playerIndex];

        public static void SetState(PlayerIndex playerIndex, GamePadState state) => states[(int)playerIndex] = state;

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) => motors[(int)playerIndex] = (leftMotor, rightMotor);

        public static (float left, float right) GetVibration(PlayerIndex playerIndex) => motors[(int)playerIndex];
    }
}
