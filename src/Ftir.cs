/*
 * Wraps a native library that tracks touch cursors. FtirEvent is a managed copy of one native
 * ETEvent: FromNative reads all its fields out of the native struct, and ToNative writes only
 * position and mass back into it. Ftir owns one native ETSurface pointer. FromCapture creates a
 * surface, opens a video source on it and hands it to the new instance, and Dispose deletes it.
 * Start, Stop and the frame rate property do no native work.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;

namespace Zensalix.Xna.Input
{
    public partial class FtirEvent
    {
        /// <summary>
        /// Session id, cursor id, frame and since are set only by FromNative. The three-argument
        /// constructor leaves them zero.
        /// </summary>
        private int m_session_id;
        private int m_cursor_id;
        private Vector2 m_position;
        private float m_mass;
        /// <summary>
        /// The sign of the type gives the event phase: positive reads as Press, negative as
        /// Release, and zero as neither.
        /// </summary>
        private int m_type;
        private int m_frame;
        private int m_since;

        /// <summary>
        /// The position is stored as given, with no check against the screen bounds.
        /// </summary>
        public FtirEvent(int type, Vector2 position, float mass)
        {
            m_position = position;
            m_mass = mass;
            m_type = type;
        }

        /// <summary>
        /// Get the location of a FTIR cursor, in screen space coordinates. (X,Y) == (Width, Height).
        /// </summary>
        public Vector2 Position { get { return m_position; } }

        /// <summary>
        /// Check whether a manipulator has just begun being tracked.
        /// </summary>
        public bool Press
        {
            // Asks for a one-byte bool if this value is marshaled to native code.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_type > 0;
            }
        }

        /// <summary>
        /// Check whether a manipulator has just ceased being tracked.
        /// </summary>
        public bool Release
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_type < 0;
            }
        }

        /// <summary>
        /// Get X coordinate of cursor, in screen space coordinates. [0, Width).
        /// </summary>
        public float X { get { return m_position.X; } }

        /// <summary>
        /// Get Y coordinate of cursor, in screen space coordinates. [0, Height).
        /// </summary>
        public float Y { get { return m_position.Y; } }

        public float Mass { get { return m_mass; } }

        public int SessionId { get { return m_session_id; } }

        public int CursorId { get { return m_cursor_id; } }

        public int Frame { get { return m_frame; } }

        public int Since { get { return m_since; } }

        public static unsafe FtirEvent FromNative(ETEvent* native)
        {
            FtirEvent ret = null;
            // Builds the event from the native type, separate x and y, and mass, then copies the
            // remaining fields one by one.
            ret = new FtirEvent(native->type, native->x, native->y, native->mass);
            ret.m_frame = native->frame;
            ret.m_since = native->since;
            ret.m_session_id = native->session_id;
            ret.m_cursor_id = native->cursor_id;
            return ret;
        }

        public unsafe void ToNative(ETEvent* native)
        {
            // A null destination throws an exception built from a fixed HRESULT before anything is
            // written.
            if (native == null)
            {
                Marshal.ThrowExceptionForHR(unchecked((int)0x80004003));
            }
            // Only position and mass are written back. Type, ids, frame and since in the native
            // struct keep their values.
            native->x = X;
            native->y = Y;
            native->mass = Mass;
        }
    }

    public class Ftir : IDisposable
    {
        /// <summary>
        /// The native surface this instance owns. It is set to null after deletion.
        /// </summary>
        private unsafe ETSurface* m_source;

        public static unsafe Ftir FromCapture(string capturePath)
        {
            ETSurface* source;
            // With no path, the source is opened with a null name, and no string buffer is
            // allocated.
            if (capturePath == null)
            {
                source = NativeMethods.etCreate();
                // A negative result means the open failed. The surface is deleted first so it is
                // not leaked, then an exception is thrown.
                if (NativeMethods.etSourceVideoOpen(source, null) < 0)
                {
                    NativeMethods.etDelete(source);
                    Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));
                }
                return new Ftir(source);
            }
            IntPtr capturePtr = default(IntPtr);
            try
            {
                // The native call takes an ANSI char pointer. The finally block frees this buffer
                // whether the open succeeds or throws.
                capturePtr = Marshal.StringToCoTaskMemAnsi(capturePath);
                source = NativeMethods.etCreate();
                if (NativeMethods.etSourceVideoOpen(source, (sbyte*)capturePtr.ToPointer()) < 0)
                {
                    NativeMethods.etDelete(source);
                    Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));
                }
                return new Ftir(source);
            }
            finally
            {
                if (capturePtr != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(capturePtr);
                }
            }
        }

        /// <summary>
        /// Takes the same path as FromCapture, so a null file path behaves like a null capture
        /// path.
        /// </summary>
        public static Ftir FromFile(string filePath)
        {
            return FromCapture(filePath);
        }

        /// <summary>
        /// Gets the camera's true frame rate if known.
        /// </summary>
        public float RealFramesPerSecond
        {
            get
            {
                return 0.0f;
            }
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Takes ownership of the pointer, which DeleteSource later releases.
        /// </summary>
        internal unsafe Ftir(ETSurface* source)
        {
            m_source = source;
        }

        private unsafe void DeleteSource()
        {
            NativeMethods.etDelete(m_source);
            m_source = null;
        }

        /// <summary>
        /// Only the disposing path releases the native surface. With false, nothing is freed.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DeleteSource();
            }
        }

        /// <summary>
        /// Releases all resources used by this instance of Ftir.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Called after the surface is released, so a finalizer does not need to run for this
            // instance.
            GC.SuppressFinalize(this);
        }
    }
}
