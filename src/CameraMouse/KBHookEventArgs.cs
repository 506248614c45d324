namespace CameraMouse
{
    /// <summary>
    /// This is an extended wrapper class for the keyboard hook
    /// class. It holds the parameters passed to the keyboard
    /// hook callback function.
    /// </summary>
    public class KBHookEventArgs : System.EventArgs
    {
        /// <summary>
        /// Specifies whether the hook procedure must process the message.
        /// if nCode is HC_ACTION, the hook procedure must process the
        /// message. If nCode is less than zero, the hook procedure must
        /// pass the message to the CallNextHookEx function without further
        /// processing.
        /// </summary>
        public int HookCode;

        /// <summary>
        /// The wParam value passed to the hook callback function.
        /// </summary>
        public System.IntPtr wParam;

        /// <summary>
        /// The keyboard input event passed to the hook callback function.
        /// </summary>
        public KBDLLHookStruct lParam;
    }
}
