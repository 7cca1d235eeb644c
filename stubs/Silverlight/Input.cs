// A stand-in for the Silverlight plug-in: the System.Windows.Input and System.Windows.Threading
// classes that src/ uses. It draws nothing.
using System;

namespace System.Windows.Input
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    /// <summary>
    /// The keys under Silverlight's names.
    /// </summary>
    public enum Key
    {
        None, Back, Tab, Enter, Shift, Ctrl, Alt, CapsLock, Escape, Space, PageUp, PageDown, End, Home,
        Left, Up, Right, Down, Insert, Delete,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        NumPad0, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9,
        Multiply, Add, Subtract, Decimal, Divide,
        Unknown = 255
    }

    public sealed class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// Start puts the timer in the host's loop, which raises its Tick once a round.
    /// </summary>
    public class DispatcherTimer
    {
        internal static readonly System.Collections.Generic.List<DispatcherTimer> Started = new System.Collections.Generic.List<DispatcherTimer>();

        public event EventHandler Tick;

        public TimeSpan Interval { get; set; }

        public void Start()
        {
            if (!Started.Contains(this))
                Started.Add(this);
        }

        internal void RaiseTick()
        {
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }
}
