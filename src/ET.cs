using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;

namespace Zensalix.Xna.Input
{
    /// <summary>
    /// The native ET event record: one tracked touch.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ETEvent
    {
        public int type;
        public float x;
        public float y;
        public float mass;
        public int frame;
        public int since;
        public int session_id;
        public int cursor_id;
    }

    /// <summary>
    /// The native ET surface, only ever handled by pointer.
    /// </summary>
    internal struct ETSurface
    {
    }

    internal static unsafe class NativeMethods
    {
        [DllImport("et")]
        internal static extern ETSurface* etCreate();

        [DllImport("et")]
        internal static extern int etSourceVideoOpen(ETSurface* source, sbyte* path);

        [DllImport("et")]
        internal static extern void etDelete(ETSurface* source);
    }

    public partial class FtirEvent
    {
        public FtirEvent(int type, float x, float y, float mass)
            : this(type, new Vector2(x, y), mass)
        {
        }
    }
}
